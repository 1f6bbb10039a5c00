using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace MPlayer_FormVer.Tests
{
    /// <summary>
    /// Runs a test on the UI thread with a started main window, and reaches the form's handlers and fields
    /// the way the designer wires them.
    /// </summary>
    public static class Ui
    {
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        /// <summary>
        /// The one UI thread of the tests, as the viewer has one: every test's window lives on it.
        /// </summary>
        private static readonly Thread uiThread = StartUiThread();

        private static Thread StartUiThread()
        {
            var thread = new Thread(() =>
            {
                foreach (Action action in work.GetConsumingEnumerable())
                {
                    action();
                }
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return thread;
        }

        public static void Run(Action<MainForm> body, string card = null)
        {
            Exception failure = null;
            using (var done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    MainForm form = null;
                    try
                    {
                        form = new MainForm("en-US");
                        form.Show();
                        Pump(300);
                        if (card != null)
                        {
                            form.RefreshPlayList(card);
                            Pump(300);
                        }
                        body(form);
                    }
                    catch (Exception ex)
                    {
                        failure = ex;
                    }
                    finally
                    {
                        if (form != null && !form.IsDisposed)
                        {
                            form.Close();
                            form.Dispose();
                        }
                        Pump(100);
                        done.Set();
                    }
                });
                done.Wait();
            }
            if (failure != null)
            {
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }

        /// <summary>Lets the message loop run for a while (timers, redraws, the player's clock).</summary>
        public static void Pump(int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public static bool WaitFor(Func<bool> condition, int milliseconds = 5000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, All).GetValue(target);
        }

        public static object Call(object target, string name, params object[] args)
        {
            MethodInfo method = target.GetType().GetMethods(All).First(m => m.Name == name && m.GetParameters().Length == args.Length);
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        /// <summary>Calls a designer-wired event handler such as "Button_Play_Click".</summary>
        public static void Click(MainForm form, string handler)
        {
            Call(form, handler, form, EventArgs.Empty);
        }

        /// <summary>
        /// Answers the next modal dialogs opened by <paramref name="action"/>: each answer gets the dialog's form
        /// and returns true once it has closed it. Returns the texts of the message boxes seen.
        /// </summary>
        public static List<string> Answering(Action action, params Func<Form, bool>[] answers)
        {
            var seen = new List<string>();
            var known = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            var queue = new Queue<Func<Form, bool>>(answers);
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            int waited = 0;
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => !known.Contains(f) && f.Modal && f.Visible);
                if (dialog == null)
                {
                    return;
                }
                if (queue.Count == 0 || ++waited > 50)
                {
                    // an unexpected dialog: close it so that the test fails instead of hanging
                    seen.Add("unanswered: " + MessageText(dialog));
                    dialog.Close();
                    return;
                }
                if (queue.Peek()(dialog))
                {
                    seen.Add(MessageText(dialog));
                    queue.Dequeue();
                    waited = 0;
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            return seen;
        }

        /// <summary>Clicks the dialog's button with that text (OK, Yes, No, Save...).</summary>
        public static Func<Form, bool> Press(string buttonText)
        {
            return dialog =>
            {
                Button button = Controls(dialog).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == buttonText);
                if (button == null)
                {
                    return false;
                }
                // clicked after this tick, so that a dialog the click opens is answered too
                dialog.BeginInvoke((Action)button.PerformClick);
                return true;
            };
        }

        /// <summary>Types a file name into a save dialog and saves.</summary>
        public static Func<Form, bool> SaveAs(string path)
        {
            return dialog =>
            {
                ComboBox name = Controls(dialog).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                if (name == null)
                {
                    return false;
                }
                name.Text = path;
                return Press("Save")(dialog);
            };
        }

        public static IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control child in Controls(c))
                {
                    yield return child;
                }
            }
        }

        private static string MessageText(Form dialog)
        {
            FieldInfo text = dialog.GetType().GetField("msgbox_text", All);
            return text != null ? (string)text.GetValue(dialog) : dialog.Text;
        }
    }
}
