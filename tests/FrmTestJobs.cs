using System;
using System.Reflection;
using System.Windows.Forms;
using NetMsgTest;
using Xunit;

namespace Tests
{
    /// <summary>
    /// NetMsgTest jobs, through frmTest itself (one at a time: frmTest holds UDP port 65534)
    /// </summary>
    [Collection("frmTest")]
    public class FrmTestJobs
    {
        private static T Field<T>(Form form, string name)
        {
            return (T)typeof(frmTest).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        [Fact]
        public void N1_Start_OpensTheWindowWithItsIcon()
        {
            frmTest form = new frmTest();
            try
            {
                form.Show();
                Application.DoEvents();

                Assert.True(form.Visible);
                Assert.Equal(16, form.Icon.Width);                          // the placeholder of frmTest.resx
                Assert.Equal("搜索设备", Field<Button>(form, "btnHost").Text);
            }
            finally
            {
                form.Close();
            }
        }
    }
}
