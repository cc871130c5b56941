using System.Reflection;

namespace ChromeExtensionCleaner.Tests
{
    public class ResizeTests : FormHarness
    {
        [Fact]
        public void ListFollowsTheWindowWidthWhenAResizeEnds()
        {
            Form.Width = 640;

            // Mono raises ResizeEnd only for a resize from the X server, so it is raised here
            // through the form's own wiring.
            typeof(Form).GetMethod("OnResizeEnd", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Form, new object[] { EventArgs.Empty });

            Assert.Equal(590, List.Width);
        }
    }
}
