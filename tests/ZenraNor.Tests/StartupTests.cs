using System.Reflection;
using Xunit;
using ZenraNor;

namespace ZenraNor.Tests
{
    /// <summary>
    /// What Program.Main runs before anything is shown: the licence check.
    /// </summary>
    public class StartupTests
    {
        [Fact]
        public void LicenceCheckRefusesAnUnregisteredMachineAndMainStopsThere()
        {
            Assert.Equal("unregister", PriviRix.RegisterDLL.DataCheck(""));

            MethodInfo check = typeof(CV).Assembly.GetType("ZenraNor.Program")
                .GetMethod("CheckValid", BindingFlags.NonPublic | BindingFlags.Static);
            TargetInvocationException refused = Assert.Throws<TargetInvocationException>(() => check.Invoke(null, new object[] { "" }));
            // An unrecognised answer ends Main without a message.
            Assert.Equal("", refused.InnerException.Message);
        }
    }
}
