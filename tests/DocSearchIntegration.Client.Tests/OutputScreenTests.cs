/*
 * Checks that OutputScreen keeps text written while its TextBox has no window handle and shows it
 * in order once the handle exists, then appends later writes straight away.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace DocSearchIntegration.Client.Tests {
    public class OutputScreenTests {
        [Fact]
        public void OutputScreenShowsTextWrittenBeforeTheHandleInOrderThenAppends() {
            var previous = SynchronizationContext.Current;
            // The test installs a Windows Forms context and restores the previous one in finally,
            // so later code on this thread keeps its own context.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            try {
                using (var box = new TextBox { Multiline = true }) {
                    var screen = new OutputScreen(box);
                    screen.Write("one ");
                    screen.Write('2');
                    Assert.Equal("", box.Text);

                    // Reading Handle creates the window; the held text is expected to appear right
                    // after that, with no message pumping.
                    Assert.NotEqual(IntPtr.Zero, box.Handle);
                    Assert.Equal("one 2", box.Text);

                    screen.WriteLine(" three");
                    Assert.Equal("one 2 three" + Environment.NewLine, box.Text);
                }
            } finally {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }
    }
}
