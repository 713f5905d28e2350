// Stand-in for the Windows Phone 7 shell that starts the app and that the user taps: it starts
// FileBrowser as the phone does, prints the current page as text after each step, and reads one
// command a line (see Help). Message boxes are printed and answered with the next line (ok or
// cancel). Tests drive the app through this class with their own input.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace PhoneShell
{
    public class Shell
    {
        private const string Help = "commands: tap N | button N | menu N | click NAME | type NAME TEXT | pivot N | back";
        private readonly TextReader input;
        private readonly TextWriter output;
        private PhoneApplicationFrame frame;

        public Shell(TextReader input, TextWriter output)
        {
            this.input = input;
            this.output = output;
        }

        public bool Closed { get; private set; }

        public PhoneApplicationPage Page
        {
            get { return (PhoneApplicationPage)frame.Content; }
        }

        public static void Main()
        {
            Shell shell = new Shell(Console.In, Console.Out);
            Console.WriteLine(Help);
            shell.Run();
        }

        public void Run()
        {
            Start();
            string line;
            while (!Closed && (line = input.ReadLine()) != null)
            {
                Execute(line);
            }
        }

        /// <summary>
        /// Creates App, raises Launching and navigates to the manifest's default page.
        /// </summary>
        public void Start()
        {
            IsolatedStorageSettings.Reload();
            MessageBox.Answer = Answer;
            Step(() =>
            {
                FileBrowser.App app = new FileBrowser.App();
                PhoneApplicationService.Current.RaiseLaunching();
                frame = app.RootFrame;
                XElement task = XElement.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "WMAppManifest.xml")).Descendants("DefaultTask").First();
                frame.Navigate(new Uri("/" + task.Attribute("NavigationPage").Value, UriKind.Relative));
            });
        }

        public void Execute(string line)
        {
            output.WriteLine("> " + line);
            string[] words = line.Trim().Split(new[] { ' ' }, 3);
            int number;
            int.TryParse(words.Length > 1 ? words[1] : "", out number);
            Step(() =>
            {
                ListBox list = Visible(Page).OfType<ListBox>().FirstOrDefault();
                Pivot pivot = Visible(Page).OfType<Pivot>().FirstOrDefault();
                ApplicationBar bar = Page.ApplicationBar != null && Page.ApplicationBar.IsVisible ? Page.ApplicationBar : null;
                FrameworkElement named = Visible(Page).FirstOrDefault(e => words.Length > 1 && e.Name == words[1]);
                ButtonBase button = named as ButtonBase;
                TextBox box = named as TextBox;
                if (words[0] == "tap" && list != null && number >= 1 && number <= list.ShownItems.Count)
                {
                    if (list.IsEffectivelyEnabled)
                    {
                        list.Tap(number - 1);
                    }
                }
                else if (words[0] == "button" && bar != null && number >= 1 && number <= bar.Buttons.Count)
                {
                    bar.Buttons[number - 1].Press();
                }
                else if (words[0] == "menu" && bar != null && number >= 1 && number <= bar.MenuItems.Count)
                {
                    bar.MenuItems[number - 1].Press();
                }
                else if (words[0] == "click" && button != null)
                {
                    button.Press();
                }
                else if (words[0] == "type" && box != null)
                {
                    if (box.IsEffectivelyEnabled)
                    {
                        box.Text = words.Length > 2 ? words[2] : "";
                    }
                }
                else if (words[0] == "pivot" && pivot != null && number >= 1 && number <= pivot.Items.Count)
                {
                    if (pivot.IsEffectivelyEnabled)
                    {
                        pivot.SelectedIndex = number - 1;
                    }
                }
                else if (words[0] == "back")
                {
                    if (!frame.BackKey())
                    {
                        Close();
                    }
                }
                else
                {
                    output.WriteLine("not on this page. " + Help);
                }
            });
        }

        /// <summary>
        /// The page as text: texts, text boxes, buttons, check boxes, numbered list items (* marks
        /// the selected ones), pivot headers ([] marks the current one), the progress bar and the
        /// app bar.
        /// </summary>
        public string Screen()
        {
            StringBuilder screen = new StringBuilder("== " + Page.GetType().Name + " ==" + Environment.NewLine);
            foreach (FrameworkElement element in Visible(Page))
            {
                string disabled = element.IsEffectivelyEnabled ? "" : " (disabled)";
                switch (element)
                {
                    case TextBlock text when !string.IsNullOrEmpty(text.Text):
                        screen.AppendLine(text.Text);
                        break;
                    case TextBox box:
                        screen.AppendLine(box.Name + ": [" + box.Text + "]" + disabled);
                        break;
                    case CheckBox check:
                        screen.AppendLine(check.Name + ": [" + (check.IsChecked == true ? "x" : " ") + "] " + check.Content + disabled);
                        break;
                    case ButtonBase button:
                        screen.AppendLine(button.Name + ": <" + button.Content + ">" + disabled);
                        break;
                    case ProgressBar _:
                        screen.AppendLine("(working...)");
                        break;
                    case Pivot pivot:
                        screen.AppendLine(string.Join(" ", pivot.Items.Cast<PivotItem>().Select((item, i) => i == pivot.SelectedIndex ? "[" + item.Header + "]" : item.Header)) + disabled);
                        break;
                    case ListBox list:
                        int row = 0;
                        foreach (object item in list.ShownItems)
                        {
                            screen.AppendLine(++row + (list.SelectedItems.Contains(item) ? "* " : "  ") + Row(list, item) + disabled);
                        }
                        break;
                }
            }
            ApplicationBar bar = Page.ApplicationBar;
            if (bar != null && bar.IsVisible)
            {
                screen.AppendLine("buttons: " + string.Join(" | ", bar.Buttons.Select((b, i) => (i + 1) + " " + b.Text + (b.IsEnabled ? "" : " (disabled)"))));
                if (bar.MenuItems.Count > 0)
                {
                    screen.AppendLine("menu: " + string.Join(" | ", bar.MenuItems.Select((m, i) => (i + 1) + " " + m.Text + (m.IsEnabled ? "" : " (disabled)"))));
                }
            }
            return screen.ToString();
        }

        /// <summary>
        /// Runs a step, then what the app's background work queued, waiting for it while a
        /// progress bar shows and until the thread that queued it has ended, and prints the page. An exception no handler takes closes the app.
        /// </summary>
        private void Step(Action step)
        {
            try
            {
                step();
                KeyValuePair<Action, Thread> work;
                // Queued work runs only here, between commands. While a progress bar shows, each
                // take waits up to 30 seconds. Otherwise only work that is already queued runs.
                // The phone's UI thread, by contrast, runs queued work as soon as it is free.
                while (Dispatcher.UIThread.Queue.TryTake(out work, Visible(Page).OfType<ProgressBar>().Any() ? 30000 : 0))
                {
                    work.Key();
                    work.Value.Join();
                }
            }
            catch (Exception e)
            {
                if (!Application.Current.RaiseUnhandledException(e))
                {
                    output.WriteLine("unhandled exception: " + e);
                    Closed = true;
                }
            }
            if (!Closed)
            {
                output.Write(Screen());
            }
        }

        private void Close()
        {
            PhoneApplicationService.Current.RaiseClosing();
            IsolatedStorageSettings.ApplicationSettings.Save();
            Closed = true;
            output.WriteLine("(the app has closed)");
        }

        private MessageBoxResult Answer(string text, string caption, MessageBoxButton button)
        {
            output.WriteLine("-- message: " + caption + Environment.NewLine + text + Environment.NewLine + (button == MessageBoxButton.OK ? "[ok]" : "[ok] [cancel]"));
            string answer = input.ReadLine();
            output.WriteLine("> " + answer);
            return button == MessageBoxButton.OKCancel && answer?.Trim().ToLower() != "ok" ? MessageBoxResult.Cancel : MessageBoxResult.OK;
        }

        /// <summary>
        /// The element and its visible descendants, in order; of a pivot only the current item.
        /// </summary>
        private static IEnumerable<FrameworkElement> Visible(FrameworkElement element)
        {
            if (element.Visibility == Visibility.Collapsed)
            {
                return Enumerable.Empty<FrameworkElement>();
            }
            var children = element is Pivot pivot ? new[] { (FrameworkElement)pivot.Items[pivot.SelectedIndex] } : element.LogicalChildren;
            return new[] { element }.Concat(children.SelectMany(Visible));
        }

        /// <summary>
        /// A list item as its ItemTemplate shows it: the template's texts.
        /// </summary>
        private static string Row(ListBox list, object item)
        {
            if (list.ItemTemplate == null)
            {
                return item.ToString();
            }
            FrameworkElement row = (FrameworkElement)list.ItemTemplate.LoadContent();
            row.DataContext = item;
            string text = string.Join("  ", Visible(row).OfType<TextBlock>().Select(t => t.Text));
            row.DataContext = null;
            return text;
        }
    }
}
