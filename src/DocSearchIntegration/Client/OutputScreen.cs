/*
 * A TextWriter that puts text into a Windows Forms text box by marshalling each write to the UI
 * thread through the SynchronizationContext captured at construction. Text written before the
 * control has a window handle collects in a StringBuilder. That text is flushed when the handle is
 * created, or before the next append, so output keeps its order.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace DocSearchIntegration.Client
{
    public class OutputScreen : TextWriter
    {
        public OutputScreen(TextBoxBase output)
        {
            this.output = output;
            // The constructor must run on the control's UI thread. If Current is null, the first
            // AppendText fails.
            guiContext = SynchronizationContext.Current;
            this.output.HandleCreated += OnControlHandleCreated;
        }

        /// <summary>
        /// HandleCreated runs on the UI thread, so the buffer can be appended directly.
        /// </summary>
        private void OnControlHandleCreated(object sender, EventArgs e)
        {
            lock (bufferLock)
            {
                if (buffer != null)
                {
                    output.AppendText(buffer.ToString());
                    buffer = null;
                }
            }
        }

        public override void Write(char c)
        {
            Write(c.ToString());
        }
        
        public override void Write(string value)
        {
            if (output.IsHandleCreated)
            {
                AppendText(value);
            }
            else
            {
                BufferText(value);
            }
        }

        public override void WriteLine(string text)
        {
            Write(text + Environment.NewLine);
        }

        private void BufferText(string text)
        {
            lock (bufferLock)
            {
                if (buffer == null)
                {
                    buffer = new StringBuilder();
                }
                buffer.Append(text);
            }
        }

        private void AppendText(string text)
        {
            // Send is synchronous, so the writing thread waits until the UI thread has appended
            // the text.
            guiContext.Send(state =>
                {
                    lock (bufferLock)
                    {
                        // Pending text goes first. For example, "a" buffered before the handle
                        // existed, then "b", shows as "ab".
                        if (buffer != null)
                        {
                            output.AppendText(buffer.ToString());
                            buffer = null;
                        }
                    }

                    output.AppendText(text);
                }, null);
        }


        public override Encoding Encoding
        {
            get { return Encoding.Default; }
        }

        private readonly TextBoxBase output;
        private StringBuilder buffer;
        /// <summary>
        /// Guards buffer between writer threads and the UI thread.
        /// </summary>
        private readonly object bufferLock = new object();

        private readonly SynchronizationContext guiContext;
    }
}
