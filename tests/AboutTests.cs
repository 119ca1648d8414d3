using System.Windows.Forms;
using NUnit.Framework;

namespace VistaBatterySaver.Tests
{
    [TestFixture]
    public class AboutTests
    {
        [Test]
        public void AboutShowsItsTextsAndPictureAndCloses()
        {
            frmAbout loc_form = new frmAbout();
            loc_form.Show();

            Assert.AreEqual("About", loc_form.Text);
            foreach (string loc_name in new string[] { "lblTitle", "lblCopy", "textBox1", "lblTDef", "llEmailDef", "lblTFR", "lblDE", "lblIT", "llWebIT" })
                Assert.IsNotEmpty(loc_form.Controls[loc_name].Text, loc_name);
            Assert.IsTrue(((TextBox)loc_form.Controls["textBox1"]).Multiline);
            Assert.IsNotNull(((PictureBox)loc_form.Controls["pictureBox1"]).Image);

            Button loc_close = (Button)loc_form.Controls["btClose"];
            Assert.AreSame(loc_close, loc_form.CancelButton);
            loc_close.PerformClick();
            Assert.IsTrue(loc_form.IsDisposed);
        }
    }
}
