namespace Agilent.IQ.UserInterface
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;
    using Agilent.IQ.UserInterface.Properties;
    using Agilent.IQ.QualificationLogic;
    using Me = Agilent.IQ.UserInterface.Program;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Application class with main function.
    /// </summary>
    internal static class Program 
    {
        /// <summary>Trace source used for debugging Program Main.</summary>
        private static TraceSource programMainSource = new TraceSource("ProgramMain");
        /// <summary>
        /// Public so other code can look up windows by title as well.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// Main entry-point for the application.
        /// </summary>
        /// <param name="args">Program command line args.</param>
        /// <returns>Application exit code.</returns>
        [STAThread]
        [SuppressMessage("Microsoft.Design", "CA1031: UnhandledExceptionsShouldNotBeCaught")]
        public static int Main(string[] args)
        {
            // DebugMode is forced on whatever the command line says.
            CommandLineOptions options = new CommandLineOptions(args);
            options.DebugMode = true;

            // save console listener and its filter.
            EventTypeFilter oldFilter = (EventTypeFilter)Me.programMainSource.Listeners["console"].Filter;

            // disable tracing to console becuase it never appears on console
            // anyway when this application is started by double-clicking it.
            Me.programMainSource.Listeners["console"].Filter = new EventTypeFilter(SourceLevels.Error);

            // overall, allow everything to log to the console - since the interface has
            // it's own filters for output (Debug menu - "Tracing").
            Me.programMainSource.Switch.Level = SourceLevels.All;

            string title = "Software Verification Tool"; 
            // This Verbose event passes the All switch level, but the Error-only console filter
            // keeps it off the console.
            Me.programMainSource.TraceEvent(TraceEventType.Verbose, 1, "Title: {0}", title);

            // Set the console window title.
            Console.Title = title;

            // Just print help and return if asked for.
            if (options.ShowHelp == true)
            {
                Me.PrintHelp();
                return 0;
            }
            else
            {
                if (options.Quiet == true)
                {
                    SetConsoleWindowVisibility(true, Console.Title);
                }
                else
                {
                    SetConsoleWindowVisibility(false, Console.Title);
                }
                // use visual styles for Windows controls.
                Application.EnableVisualStyles();
                // This must run before any window is created, so it comes ahead of the MainWindow
                // constructor.
                Application.SetCompatibleTextRenderingDefault(false);

                // Create the main window and run the application!
                MainWindow mainWindow = new MainWindow(options);
                
                // This blocks until the main window closes, so the steps below run only after the
                // UI has finished.
                Application.Run(mainWindow);

                // revert tracing filter to what it was before.
                Me.programMainSource.Listeners["console"].Filter = oldFilter;

                // Listeners are closed here, so the trace source should not be written to after
                // this point.
                Me.programMainSource.Close();

                // close everything
                if (options.Silent == true)
                {
                    mainWindow.Close();
                    Application.Exit();
                }

                return 0;
            }
        }

        /// <summary>Prints a brief command line help message.</summary>
        private static void PrintHelp()
        {
            Console.WriteLine(Resources.HelpMessage);
        }

        /// <summary>
        /// Finds the console by its window title, so Console.Title must already be set, as Main
        /// does first. If no window has that title, nothing happens.
        /// </summary>
        public static void SetConsoleWindowVisibility(bool visible, string title)
        {
            // A null class name matches any window class, so the first top-level window with this
            // exact title is used.
            IntPtr hWnd = FindWindow(null, title);
            if (hWnd != IntPtr.Zero)
            {
                if (visible == false)
                    ShowWindow(hWnd, 0); // hide the window
                else
                    ShowWindow(hWnd, 1); // show the window
            }
        }
    }
}
