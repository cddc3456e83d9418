/*
 * Builds the program's run options in three passes: defaults come from application settings, a
 * pre-scan for silent or quiet switches then reshapes the report choices, and finally a
 * Mono.Options parse sets flags and collects product names. Because the parse runs last, its
 * switches override both earlier passes. Equality and hashing cover every flag and the ordered
 * product list, but not the unmatched arguments.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Agilent.IQ.UserInterface.Properties;
using Mono.Options;

namespace Agilent.IQ.UserInterface {
    class CommandLineOptions {
        /// <summary>
        /// Order matters here. this() creates Products before the parse adds to it, settings
        /// defaults are applied next, and the command line then overrides them. A null array throws
        /// before any setting is read.
        /// </summary>
        public CommandLineOptions(string[] arguments): this() {
            if (arguments == null) throw new ArgumentNullException("arguments");
            SetDefaultsFromAppConfig();
            ParseCommandLine(arguments);
        }

        public CommandLineOptions() {
            Products = new Collection<string>();
        }

        private void ParseCommandLine(string[] arguments) {
            if (arguments.Length > 0) {
                foreach (var thisArgument in arguments) {
                    // The pre-scan matches whole switches ("-silent", "/qt", "--quiet"), so a
                    // product name that holds those letters is left to the option set.
                    var switchName = thisArgument.TrimStart('-', '/').ToLower();
                    // The scan stops at the first match. "/qt" or "--quiet" also sets Silent and
                    // turns off opening reports, while "-silent" only changes the report formats.
                    // Both leave HTML as the sole format. Later switches still win: "-qt -pdf
                    // -open" ends with PdfReport and OpenReportsAfter both true.
                    if (switchName == "silent" || switchName == "qt" || switchName == "quiet") {
                        if (switchName == "qt" || switchName == "quiet") {
                            Silent = true;
                            OpenReportsAfter = false;
                        }
                        HtmlReport = true;
                        PdfReport = false;
                        XmlReport = false;
                        break;
                    }
                }
            }
      
            // Mono.Options accepts "-", "--" and "/" prefixes. "product=" requires a value, taken
            // either from the next argument or after "=" or ":". Here "qt|quiet" sets only Quiet,
            // because Silent for those switches came from the pre-scan.
            var optionSet = new OptionSet {
                                              {"h|?|help", str => ShowHelp = true},
                                              {"qt|quiet", str => Quiet = true},
                                              {
                                                  "silent", 
                                                  str => Silent = true
                                              },
                                              {
                                                  "p|product=", 
                                                  product =>
                                                  {
                                                      // Either separator splits a list. For example, -p
                                                      // "A, B;;C" loses its quotes, splits into "A", " B",
                                                      // "", "C", drops the empty entry and adds the
                                                      // trimmed names A, B and C.
                                                      var otherProductSeparators = new[]{",", ";"};
                                                      product = product.Trim('"');
                                                      if (product.Contains(",") || product.Contains(";")) {
                                                        var splitProducts = product.Split(otherProductSeparators, StringSplitOptions.RemoveEmptyEntries);
                                                        // A value made only of separators, such as ";",
                                                        // splits to nothing and adds no product.
                                                        if (splitProducts.Length > 0) {
                                                            foreach (var thisProduct in splitProducts) {
                                                                Products.Add(thisProduct.Trim());
                                                            }
                                                          }
                                                      } else {
                                                          // A single name is kept as given apart from quotes.
                                                          // Surrounding spaces are not trimmed on this path.
                                                          Products.Add(product.Trim('"'));
                                                      }
                                                  }
                                                  },
                                              {"ok|showall", str => ShowOkFiles = true},
                                              {"html", str => HtmlReport = true},
                                              {"pdf", str => PdfReport = true},
                                              {"xml", str => XmlReport = true},
                                              {"single", str => SingleReport = true},
                                              {"open", str => OpenReportsAfter = true},
                                              };
            // Parse returns the arguments it did not recognise, so a caller can report them or
            // ignore them.
            UnmatchedOptions = optionSet.Parse(arguments);
        }
        private void SetDefaultsFromAppConfig() {
            DebugMode = Settings.Default.DebugMode;
            // Reports
            HtmlReport = Settings.Default.MakeHtmlReport;
            PdfReport = Settings.Default.MakePdfReport;
            // XML reports come from settings only in debug mode. An explicit -xml switch still
            // turns them on regardless.
            XmlReport = DebugMode && Settings.Default.MakeXmlReport;
            ShowOkFiles = Settings.Default.ShowOkFilesInReport;
            SingleReport = Settings.Default.SingleReport;
            OpenReportsAfter = Settings.Default.ShowReportsAfter;
            ExitOnFinish = Settings.Default.ExitIqtAfter;
        }


        /// <summary>
        /// Holds the arguments the option set did not match. It stays null when the parameterless
        /// constructor is used alone.
        /// </summary>
        public IEnumerable<string> UnmatchedOptions { get; private set; }
        public bool DebugMode { get; set; }
        public bool ExitOnFinish { get; set; }
        public bool ShowHelp { get; set; }
        public bool Silent { get; set; }
        public bool Quiet { get; set; }
        public bool ShowOkFiles { get; set; }
        public bool OpenReportsAfter { get; set; }
        public bool SingleReport { get; set; }
        public bool HtmlReport { get; set; }
        public bool PdfReport { get; set; }
        public bool XmlReport { get; set; }
        /// <summary>
        /// Names are kept in the order given, and duplicates are kept too.
        /// </summary>
        public Collection<string> Products { get; private set; }

        public override bool Equals(object obj) {
            // The exact type check guarantees that the cast below yields a non-null value.
            if (obj == null || GetType() != obj.GetType()) return false;
            var other = obj as CommandLineOptions;

            // Products are compared by position with ordinal string equality, so the same names in
            // a different order are not equal.
            if (Products.Count != other.Products.Count) return false;
            for (int i = 0; i < Products.Count; i++) {
                if (Products[i] != other.Products[i]) return false;
            }
            return ShowHelp == other.ShowHelp
                && ShowOkFiles == other.ShowOkFiles
                && Silent == other.Silent
                && Quiet == other.Quiet
                && HtmlReport == other.HtmlReport
                && PdfReport == other.PdfReport
                && XmlReport == other.XmlReport
                && DebugMode == other.DebugMode
                && SingleReport == other.SingleReport
                && OpenReportsAfter == other.OpenReportsAfter
                && ExitOnFinish == other.ExitOnFinish;
        }

        public override int GetHashCode() {
            // The hash wraps around on overflow instead of throwing. Each step multiplies by 397
            // and adds the next value, and null product names are skipped. Objects that Equals
            // treats as equal have the same flags and the same names in the same order, so they
            // hash the same.
            unchecked {
                int hashCode = 17;
                hashCode = (hashCode * 397) + HtmlReport.GetHashCode();
                hashCode = (hashCode * 397) + PdfReport.GetHashCode();
                hashCode = (hashCode * 397) + XmlReport.GetHashCode();
                hashCode = (hashCode * 397) + ShowOkFiles.GetHashCode();
                hashCode = (hashCode * 397) + Silent.GetHashCode();
                hashCode = (hashCode * 397) + Quiet.GetHashCode();
                hashCode = (hashCode * 397) + ShowHelp.GetHashCode();
                hashCode = (hashCode * 397) + DebugMode.GetHashCode();
                hashCode = (hashCode * 397) + SingleReport.GetHashCode();
                hashCode = (hashCode * 397) + OpenReportsAfter.GetHashCode();
                hashCode = (hashCode * 397) + ExitOnFinish.GetHashCode();
                foreach (var product in Products) {
                    if (product != null) {
                        hashCode = (hashCode * 397) + product.GetHashCode();
                    }
                }
                return hashCode;
            }
        }
    }

}
