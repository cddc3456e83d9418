/*
 * Runs a command-line tool that, with administrator rights, finds the IQT install folder and then
 * carries out one operation given by its arguments. A run without those rights relaunches itself
 * elevated and ends. The first argument names the operation (cp, rm, cx or ex, in any case), and
 * the rest are -p:, -f:, -ok, -qt and -silent switches, allowed per operation, that fill an
 * IQTInvoker whose ExecuteOperation copies, removes or launches. With no arguments only the IQT UI
 * is launched. InitializeIQT must run before parsing, because the no-argument launch and every
 * operation read the install folder it sets.
 */
namespace Agilent.Utils.IQTUtility
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Security.Principal;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    /// <summary>
    /// IQT utility main class.
    /// </summary>
    internal class Program
    {
        #region member variables

        /// <summary>
        /// Trace switch to take traces.
        /// </summary>
        private static TraceSwitch traceSwitch = new TraceSwitch("IQTUtility", "Agilent.Utils.IQTUtility");

        /// <summary>
        /// IQT Invoker object instance.
        /// </summary>
        private static IQTInvoker iqtInvoker;

        /// <summary>
        /// The command line arguments.
        /// </summary>
        private static string[] arguments;

        #endregion

        /// <summary>
        /// Delegate for an invoker call.
        /// </summary>
        /// <returns>True if the call went okay, or False otherwise.</returns>
        private delegate bool InvokerDelegate();

        /// <summary>
        /// Delegate for a UI call.
        /// </summary>
        /// <param name="doExit">True to exit.</param>
        private delegate void UIDelegate(bool doExit);

        #region Main procedure.

        /// <summary>
        /// Main procedure of the IQT utility.
        /// </summary>
        /// <param name="args">The arguments passed.</param>
        [STAThread]
        private static void Main(string[] args)
        {
            //// Checks for Admin rights.
            WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());

            // Only administrators go on; any other user gets an elevated relaunch, or the process
            // ends here with nothing done.
            if (!principal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                //// if application is being run in an appDomain then Relaunch App with admin rights            
                if (AppDomain.CurrentDomain.IsDefaultAppDomain())
                {
                    //// prepare process info
                    var processInfo = new ProcessStartInfo();
                    // The "runas" verb only takes effect through shell execution; without it the
                    // verb is ignored.
                    processInfo.UseShellExecute = true;
                    processInfo.WorkingDirectory = Environment.CurrentDirectory;
                    // Relaunches this same executable, so the elevated copy passes through Main
                    // again and now passes the admin check.
                    processInfo.FileName = Application.ExecutablePath;
                    processInfo.Verb = "runas"; //// indicates to elevate privileges

                    // Arguments are joined with single spaces and no quoting, so an argument
                    // holding spaces reaches the new process as several tokens; ParseCommandLine
                    // joins the tokens after -p: or -f: back together with single spaces.
                    processInfo.Arguments = string.Join(" ", args);

                    try
                    {
                        // Start returns once the elevated process is launched; this instance does
                        // not wait for it.
                        Process.Start(processInfo);
                    }
                    catch (Win32Exception)
                    {
                        //// The user refused the elevation.
                        //// Do nothing and return directly ... 
                    }
                }

                // Reached both after a relaunch and in a non-default application domain, where no
                // relaunch is tried.
                return;
            }

            // Kept in a static field because IQTFolderDetailsDone reads it from there rather than
            // as a parameter.
            arguments = args;

            // A false result from the install lookup skips parsing and every operation.
            IQTFolderDetailsDone(GetIQTFolderDetails());
        }

        #endregion

        #region Command line parsing.

        /// <summary>
        /// Parse command line parameters.
        /// </summary>
        /// <param name="args">The arguments.</param>
        /// <param name="iqtObject">The IQT Invoker object to populate.</param>
        /// <returns>True if the parsing went okay, or False otherwise.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static bool ParseCommandLine(string[] args, out IQTInvoker iqtObject)
        {
            // Created before any check, so the out value is never null, even when false is
            // returned.
            iqtObject = new IQTInvoker();

            if (args == null || args.Length == 0)
            {
                // The UI is launched with no switches and its result is dropped; true is then
                // returned, and ExecuteOperation, seeing no product name, does nothing more.
                if (IQTInvoker.InvokeInUIMode)
                {
                    IQTInvoker.InvokeIqt();
                }
            }
            else
            {
                try
                {
                    // An unknown name throws ArgumentException, caught below as a false return. A
                    // numeric string parses too, and a value outside the four members reaches the
                    // default branch.
                    iqtObject.OpType = (IQTInvoker.OperationType)Enum.Parse(
                        typeof(IQTInvoker.OperationType), args[0].Trim(), true);

                    /// Create a regex expression to match the options passed to the utility.
                    Regex regex;
                    // Each regex lists the switches that operation accepts: cp and rm take only
                    // -p: and -f:, ex has no -f:, cx takes all five.
                    switch (iqtObject.OpType)
                    {
                        case IQTInvoker.OperationType.cp:
                        case IQTInvoker.OperationType.rm:
                            regex = new Regex("-[pf]:", RegexOptions.Compiled);
                            break;
                        case IQTInvoker.OperationType.cx:
                            regex = new Regex("(-p:)|(-f:)|(-ok)|(-qt)|(-silent)", RegexOptions.Compiled);
                            break;
                        case IQTInvoker.OperationType.ex:
                            regex = new Regex("(-p:)|(-ok)|(-qt)|(-silent)", RegexOptions.Compiled);
                            break;
                        default:
                            return false;
                    }

                    for (int argCount = 1; argCount < args.Length; argCount++)
                    {
                        // IsMatch is not anchored, so the token only has to contain an allowed
                        // switch; which switch it is gets decided from its first three characters.
                        // A match needs at least three characters, so Substring(0, 3) stays in
                        // range.
                        if (regex.IsMatch(args[argCount].ToLower().Trim()))
                        {
                            string switchPrefix = args[argCount].Substring(0, 3).ToLower();
                            if (switchPrefix.Equals("-p:") || switchPrefix.Equals("-f:"))
                            {
                                char specifierType = char.Parse(args[argCount].Substring(1, 1));

                                StringBuilder specifierValues = new StringBuilder(args[argCount].Substring(3).Trim());

                                // Following tokens join the value until one starts with a switch
                                // this operation accepts. "-silent" needs its own test because its
                                // first three characters "-si" do not match "(-silent)". Example:
                                // cx -p:My Product -ok gives the product name "My Product", and
                                // -ok is handled on the next pass. A switch the regex does not
                                // list, such as -f: under ex, is taken in as value text.
                                while (argCount < args.Length - 1 && (args[argCount + 1].Length < 3 || 
                                    (!regex.IsMatch(args[argCount + 1].Substring(0, 3).ToLower()) && 
                                    !string.Equals(args[argCount + 1], "-silent", StringComparison.OrdinalIgnoreCase))))
                                {
                                    specifierValues.Append(" ");
                                    // Always true given the loop condition; argCount now points at
                                    // the token just consumed.
                                    if (++argCount < args.Length)
                                    {
                                        specifierValues.Append(args[argCount]);
                                    }
                                }

                                if (specifierType.Equals('p') || specifierType.Equals('P'))
                                {
                                    // A later -p: replaces the name.
                                    iqtObject.ProductName = specifierValues.ToString();
                                }
                                else if (specifierType.Equals('f') || specifierType.Equals('F'))
                                {
                                    // Split on commas, with only double quotes stripped from each
                                    // end, so a space after a comma stays in the file name.
                                    // Repeated -f: switches add to the same list. Example:
                                    // -f:a.txt,b.txt gives "a.txt" and "b.txt".
                                    string[] files = specifierValues.ToString().Split(new char[] { ',' });
                                    for (int count = 0; count < files.Length; count++)
                                    {
                                        files[count] = files[count].Trim(new char[] { '\"' });
                                    }

                                    iqtObject.ReferenceFiles.AddRange(files);
                                }
                            }
                            else if (switchPrefix.Equals("-qt"))
                            {
                                iqtObject.ExitUI = true;
                            }
                            else if (switchPrefix.Equals("-ok"))
                            {
                                iqtObject.ShowOkFiles = true;
                            }
                            else if (args[argCount].Trim().Equals("-silent", StringComparison.OrdinalIgnoreCase))
                            {
                                iqtObject.SilentMode = true;
                            }
                            else
                            {
                                // Reached for a token that contains an allowed switch but does not
                                // start with one, such as "x-p:".
                                Console.Error.Write("Invalid command line parameters. A command line switch was expected. Please check the parameters and try again.");
                                return false;
                            }
                        }
                        else
                        {
                            // A token containing no allowed switch, such as -ok under cp, ends
                            // parsing with false.
                            Console.Error.Write("Invalid command line parameters. A command line switch was expected. Please check the parameters and try again.");
                            return false;
                        }
                    }

                    // cp and cx need a product name and at least one file; ex and rm need only a
                    // product name. && binds tighter than ||, so the two groups are tested
                    // separately.
                    if (((iqtObject.OpType.Equals(IQTInvoker.OperationType.cp)) || (iqtObject.OpType.Equals(IQTInvoker.OperationType.cx))) &&
                       (string.IsNullOrEmpty(iqtObject.ProductName) || iqtObject.ReferenceFiles.Count == 0) ||
                       ((iqtObject.OpType.Equals(IQTInvoker.OperationType.ex) || iqtObject.OpType.Equals(IQTInvoker.OperationType.rm)) && string.IsNullOrEmpty(iqtObject.ProductName)))
                    {
                        //// The product name or the reference file has not been specified.
                        return false;
                    }
                }
                catch (ArgumentNullException ex)
                {
                    // Listed ahead of ArgumentException because it derives from it; in the reverse
                    // order this clause could never be reached.
                    Trace.WriteLine(traceSwitch.TraceError, "ArgumentNullException: " + ex.Message);
                    return false;
                }
                catch (ArgumentException ex)
                {
                    Trace.WriteLine(traceSwitch.TraceError, "ArgumentException: " + ex.Message);
                    return false;
                }
                catch (Exception exception)
                {
                    Trace.WriteLine(traceSwitch.TraceError, "Exception: " + exception.Message);
                    return false;
                }
            }

            // Also reached on the no-argument path, whatever InvokeIqt returned.
            return true;
        }

        #endregion

        #region Initialization private methods.

        /// <summary>
        /// Call the IQT invoker in the browse mode.
        /// </summary>
        /// <returns>True if IQT comes up okay, or False otherwise.</returns>
        private static bool GetIQTFolderDetails()
        {
            // False when no installed IQT is found and this executable's folder holds no
            // Agilent.IQ.IQTInvoker.exe, or on any error during the lookup.
            return IQTInvoker.InitializeIQT();
        }

        /// <summary>
        /// Get the IQT folder details done.
        /// </summary>
        /// <param name="productFound">True if the product was found.</param>
        private static void IQTFolderDetailsDone(bool productFound)
        {
            // The operation runs only when parsing succeeded. Its result is not used and Main
            // returns nothing, so failures show only in trace output.
            if (productFound && ParseCommandLine(arguments, out iqtInvoker))
            {
                iqtInvoker.ExecuteOperation();
            }
        }

        #endregion
    }
}
