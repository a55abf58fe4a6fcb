/*
 * Orders DirectoryInfo objects by Name using String.Compare, for non-generic sorts such as
 * ArrayList.Sort. Any other object type makes the cast throw.
 */
using System;
using System.Collections;
using System.IO;

namespace ZenraNor
{
	// CDirectorySort 
	// DirectoryInfo's SORT.
	public class CDirectorySort : IComparer
	{
		public CDirectorySort()
		{
		}

		public int Compare(object o1, object o2)
		{
			DirectoryInfo file1 = (DirectoryInfo) o1;
			DirectoryInfo file2 = (DirectoryInfo) o2;

			return String.Compare(file1.Name, file2.Name);
		}
	}
}
