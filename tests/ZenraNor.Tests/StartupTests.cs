/*
 * Exercises the steps Program.Main takes before any window appears, without the running program
 * that the other test classes share. Each fact builds its own objects or calls a static member,
 * and compares the result with a known value or one it computes the same way. The private
 * Program.CheckValid is reached by reflection, so its refusal arrives wrapped in a
 * TargetInvocationException. The settings test writes to a fresh temporary file named by a Guid,
 * so two runs never share one.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Xunit;
using ZenraNor;

namespace ZenraNor.Tests
{
    /// <summary>
    /// What Program.Main runs before anything is shown: the licence check, the company and the
    /// language, and the settings file.
    /// </summary>
    public class StartupTests
    {
        [Fact]
        public void LicenceCheckRefusesAnUnregisteredMachineAndMainStopsThere()
        {
            // An empty key gives the unregistered answer, and that same empty string is what
            // CheckValid is handed below.
            Assert.Equal("unregister", PriviRix.RegisterDLL.DataCheck(""));

            MethodInfo check = typeof(CV).Assembly.GetType("ZenraNor.Program")
                .GetMethod("CheckValid", BindingFlags.NonPublic | BindingFlags.Static);
            // Invoke wraps whatever CheckValid throws, so the message checked next belongs to the
            // inner exception.
            TargetInvocationException refused = Assert.Throws<TargetInvocationException>(() => check.Invoke(null, new object[] { "" }));
            // An unrecognised answer ends Main without a message.
            Assert.Equal("", refused.InnerException.Message);
        }

        [Fact]
        public void CompanyNamesMatchWithoutCaseAndUnknownOnesFallBack()
        {
            ProjectVariable project = new ProjectVariable();
            Assert.Equal(ProjectVariable.CompanyMode.NXB_PRO, project.CompareCompany("nxb_pro"));
            // A name that matches no mode gives the fallback mode instead of an error.
            Assert.Equal(ProjectVariable.CompanyMode.ObneVex, project.CompareCompany("nobody"));
        }

        [Fact]
        public void IniValuesAreWrittenReadBackAndCopied()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");
            CINI ini = new CINI(file);
            ini.WriteValue("Setting", "FlickEffect", "False");
            ini.WriteValue("Recorder", "VideoFPS", "3");
            // Writing the same key a second time replaces its value. The read below uses
            // lower-case section and key names, so lookups ignore case.
            ini.WriteValue("Setting", "FlickEffect", "True");
            CINI again = new CINI(file);
            Assert.Equal("True", again.ReadValue("setting", "flickeffect", ""));
            Assert.Equal("none", again.ReadValue("Recorder", "Missing", "none"));
            again.CopyTo(file + ".copy");
            Assert.Equal("3", new CINI(file + ".copy").ReadValue("Recorder", "VideoFPS", ""));
        }

        [Fact]
        public void RegisterPasswordIsSevenMd5Rounds()
        {
            string expected = "product-key";
            using (MD5 md5 = MD5.Create())
            {
                for (int i = 0; i < 7; i++)
                {
                    // Each round hashes the previous round's lower-case hex text rather than the
                    // raw hash bytes. The expected value is built that way so it can be compared
                    // with createPassword's.
                    expected = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(expected))).Replace("-", "").ToLower();
                }
            }
            Assert.Equal(expected, PriviRix.keyProject.createPassword("product-key"));
        }

        [Fact]
        public void LanguagesStartWithEnglishAndTextsComeFromTheResources()
        {
            LanguageVariable language = new LanguageVariable();
            Assert.Equal("en-US", language.langList[0]);
            Assert.Equal("警告", language.GetString("MessageTitle2"));
            Assert.False(string.IsNullOrEmpty(language.GetString("Startup.AuthorizationInvalid")));
        }
    }
}
