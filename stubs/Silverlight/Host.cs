// Stands in for the Silverlight browser plug-in's part: starts the application, then passes on the pointer
// and lets the dispatcher run, as the commands on standard input say (README.md).
using System;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Silverlight
{
    public static class Host
    {
        static FrameworkElement pointer;

        public static void Run(Application app)
        {
            Start(app);
            for (string line; (line = Console.ReadLine()) != null;)
                Do(line);
            app.End();
        }

        public static void Start(Application app)
        {
            pointer = null;
            app.Start();
            Deployment.Current.Dispatcher.RunDue();
        }

        public static void Do(string command)
        {
            string[] word = command.Trim().Split(' ', 2);
            if (word[0] == "show")
                foreach (var element in Shown())
                    Console.WriteLine(Describe(element));
            else if (word[0] == "wait" && word.Length == 2 && int.TryParse(word[1], out int ms))
                Deployment.Current.Dispatcher.Run(TimeSpan.FromMilliseconds(ms));
            else if (word[0] is "click" or "move" && word.Length == 2)
            {
                var target = Shown().FirstOrDefault(e => e.Name == word[1]);
                if (target == null)
                {
                    Console.WriteLine(word[1] + " is not shown");
                    return;
                }
                // Only the named element gets MouseEnter, and only the previous one MouseLeave; in
                // Silverlight, every element the pointer comes into or goes out of, containers
                // included, gets its own.
                if (target != pointer)
                {
                    if (Shown().Contains(pointer))
                        Application.Guard(pointer.Leave);
                    pointer = target;
                    Application.Guard(target.Enter);
                }
                if (word[0] == "click")
                    Application.Guard(target.Press);
            }
            else
            {
                Console.WriteLine("unknown command: " + command);
                return;
            }
            Deployment.Current.Dispatcher.RunDue();
        }

        static IEnumerable<FrameworkElement> Shown() => ((FrameworkElement)Application.Current.RootVisual).Tree(true);

        static string Describe(FrameworkElement e) =>
            string.Create(CultureInfo.InvariantCulture, $"{e.GetType().Name} {(e.Name == "" ? "-" : e.Name)} {e.Width}x{e.Height}") + e switch
            {
                Rectangle { Fill: SolidColorBrush brush } => " " + (typeof(Colors).GetProperties().FirstOrDefault(c => brush.Color.Equals(c.GetValue(null)))?.Name ?? brush.Color.ToString()),
                TextBlock text => " " + text.Text,
                Popup popup => popup.IsOpen ? " open" : " closed",
                _ => "",
            };
    }
}
