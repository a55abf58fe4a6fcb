/*
 * Orders FileInfo objects by Name using a culture-sensitive String.Compare. Any other object type
 * makes the cast throw.
 */
using System;
using System.Collections;
using System.IO;

namespace ZenraNor
{
	// CFileInfoSort 
	// FileInfo's SORT.
	public class CFileInfoSort : IComparer
	{
		public CFileInfoSort()
		{
		}

		public int Compare(object o1, object o2)
		{
			FileInfo file1 = (FileInfo) o1;
			FileInfo file2 = (FileInfo) o2;

			return String.Compare(file1.Name, file2.Name);
		}
	}
}
