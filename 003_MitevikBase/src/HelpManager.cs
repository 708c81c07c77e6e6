/*
 * Opens help without blocking the caller. General help opens as a web page. Context help points
 * the system default browser at the local Help/index.htm with an anchor. For context help, a small
 * redirect page is written to a temporary .htm file, the browser is started on that file, and the
 * file is deleted after a pause. Each public method does its work on a thread-pool thread and
 * passes any exception to ExceptionHandler instead of throwing.
 */
using Mitevik.Base.Application;
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace Mitevik.Base
{
    public static class HelpManager
    {
        public static void OpenHelp()
        {
            // Runs on the thread pool so that starting the browser does not hold up the calling
            // thread.
            ThreadPool.QueueUserWorkItem(delegate (object state)
            {
                try
                {
                    System.Diagnostics.Process.Start("https://help.vendor.example");
                }
                catch (Exception e)
                {
                    ExceptionHandler.Handle(e);
                }
            });
        }

        public static void OpenContextHelp(HelpFileContents context)
        {
            // Maps the enum to its page anchor first. A value with no mapping gives an empty
            // anchor, so only '#' is appended to the index path.
            OpenContextHelp(GetHelpFileGuid(context));
        }

        public static void OpenContextHelp(string context)
        {
            ThreadPool.QueueUserWorkItem(delegate (object state)
            {
                try
                {
                    var contextHelpTempFile = new TemporaryFile();

                    // For example, the context abc gives '#abc', which is appended to the index
                    // path inside the redirect page.
                    string urlParameters = string.Format("#{0}", context);

                    // The anchor travels inside the page's redirect target, so the browser
                    // receives only the plain temporary file path as its argument.
                    OpenWithStartInfo(IndexFilePath, urlParameters, contextHelpTempFile);

                    // If the registry read fails, this is an empty path and Process.Start throws;
                    // the catch below reports it.
                    string browserPath = GetSystemDefaultBrowser();
                    System.Diagnostics.Process.Start(browserPath, contextHelpTempFile.FilePath);

                    //Wait before disposing the temporary help file incase the browser takes a while
                    //to open before the redirect to the help file page.
                    System.Threading.Thread.Sleep(5000);

                    // Deletes the temporary page. If an exception occurs before this line, the
                    // file is left for the TemporaryFile finalizer to delete.
                    contextHelpTempFile.Dispose();
                }
                catch (Exception e)
                {
                    ExceptionHandler.Handle(e);
                }
            });
        }

        /// <summary>
        /// Writes a page that sends the browser to helpPath plus urlParameters in three ways: at
        /// once by script, by meta refresh after one second, and through a visible link as a last
        /// resort. Every '{0}' in the template, three in all, gets the same target.
        /// </summary>
        private static void OpenWithStartInfo(string helpPath, string urlParameters, TemporaryFile tempFile)
        {
            using (StreamWriter sr = new StreamWriter(tempFile.FilePath))
            {
                StringBuilder sb = new StringBuilder();

                sb.Append(@"<!DOCTYPE HTML>
                                <html lang=""en-US"">
                                    <head>
                                        <meta charset=""UTF-8"">
                                        <meta http-equiv=""refresh"" content=""1;url={0}"">
                                        <script type=""text/javascript"">
                                            window.location.href = ""{0}""
                                        </script>
                                        <title>Page Redirection</title>
                                    </head>
                                    <body>
                                        <!-- Note: don't tell people to `click` the link, just tell them that it is a link. -->
                                        If you are not redirected automatically, follow the <a href='{0}'>link to help files</a>
                                    </body>
                                </html>");

                //Load the help on the specified action
                sb.Replace("{0}", helpPath + urlParameters);

                // StreamWriter writes UTF-8 without a byte-order mark by default, which matches
                // the charset the page declares.
                sr.Write(sb.ToString());
            }
        }

        /// <summary>
        /// Reads the default value of HKEY_CLASSES_ROOT\HTTP\shell\open\command, lowercases it,
        /// removes the quotes, and cuts it just after the last '.exe' to drop the arguments. For
        /// example, "c:\apps\browser.exe" -url "%1" becomes c:\apps\browser.exe -url %1 and then
        /// c:\apps\browser.exe. On failure the error is reported and whatever was built so far,
        /// initially empty, is returned.
        /// </summary>
        private static string GetSystemDefaultBrowser()
        {
            string name = string.Empty;
            Microsoft.Win32.RegistryKey regKey = null;

            try
            {
                //set the registry class to the http protocol to find the associated application with it
                regKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"HTTP\shell\open\command", false);

                //get the path from the value
                name = regKey.GetValue(null).ToString().ToLower().Replace("\"", "");

                if (!name.EndsWith("exe"))
                {
                    name = name.Substring(0, name.LastIndexOf(".exe") + 4);
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(e);
            }
            finally
            {
                // Closed in finally so that the registry handle is released on failure too.
                if (regKey != null) regKey.Close();
            }

            return name;
        }
        /// <summary>
        /// Builds the base directory plus Help\index.htm and turns backslashes into slashes for use
        /// in the redirect URL. For example, C:\App\Help\index.htm becomes C:/App/Help/index.htm.
        /// </summary>
        private static string IndexFilePath
        {
            get
            {
                //Concatenate the contents filename to the Help directory
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help", "index.htm");

                string path2 = path.Replace('\\', '/');

                return path2;
            }
        }

        /// <summary>
        /// Returns the fixed anchor for each listed help topic; any other enum value gets the empty
        /// string.
        /// </summary>
        private static string GetHelpFileGuid(HelpFileContents context)
        {
            var returnVal = string.Empty;

            switch (context)
            {
                //FMG
                case HelpFileContents.FM2PAdministration:
                    returnVal = "4b3be36b794b4460b2c6a301180d693e";
                    break;

                //FLOCALC
                case HelpFileContents.Flocalc:
                    returnVal = "ffcefa109978466db4ffe4ac374eb5ec";
                    break;

                case HelpFileContents.FlocalcCalculations:
                    returnVal = "630038e0e64f4308b4e9c7dd2172f754";
                    break;

                //KLINK
                case HelpFileContents.KLink:
                    returnVal = "f27d251dc1734cce86107cff5f8aedcd";
                    break;

                //KLOG
                case HelpFileContents.KLog:
                    returnVal = "4bf2dba75cac478494ab2878a77c2245";
                    break;

                //KTRAC
                case HelpFileContents.KTrac:
                    returnVal = "4989571ee3bb447c9e4c38747aa3ce39";
                    break;

                //KIMS
                case HelpFileContents.Kims:
                    returnVal = "93507f825fd5402babd57714da66891a";
                    break;

                case HelpFileContents.KimsCalculations:
                    returnVal = "cefed82c9349458c8597a6577f29f89b";
                    break;

                //UTIL
                case HelpFileContents.UnitConverter:
                    returnVal = "9e5abf00775145b5807b56e722aeea95";
                    break;

                case HelpFileContents.UnitTypes:
                    returnVal = "de0c96439b5249a9837e99df1196f4ee";
                    break;

                //FLOXL
                case HelpFileContents.Floxl:
                    returnVal = "4f4658ad5d934dc29cadca7394edd883";
                    break;

                //ULIVE
                case HelpFileContents.ULive:
                    returnVal = "a326230f66824eabbbac6d265b0c4486";
                    break;

                //KDOC
                case HelpFileContents.KDoc:
                    returnVal = "cd391c2acf9e4a3b9d0c67161e5f31ff";
                    break;

                //UPLUS
                case HelpFileContents.UPlus:
                    returnVal = "bb76230f66824eabbbac6d265be04531";
                    break;
            }

            return returnVal;
        }

        /// <summary>
        /// Owns one empty .htm file in a given directory, by default the temp directory. The
        /// constructor creates it, and Dispose deletes it, or the finalizer does if Dispose is
        /// never called.
        /// </summary>
        private sealed class TemporaryFile : IDisposable
        {
            public TemporaryFile() : this(Path.GetTempPath()) { }

            public TemporaryFile(string directory)
            {
                // GetRandomFileName already includes an extension, so the final name has the form
                // xxxxxxxx.yyy.htm.
                Create(Path.Combine(directory, Path.GetRandomFileName()));
            }

            ~TemporaryFile()
            {
                Delete();
            }

            public void Dispose()
            {
                Delete();
                // Dispose has already deleted the file, so the finalizer has nothing left to do.
                GC.SuppressFinalize(this);
            }

            public string FilePath { get; private set; }

            private void Create(string path)
            {
                FilePath = path + ".htm";
                // Creates or truncates the file and closes the handle at once, so that the
                // StreamWriter in OpenWithStartInfo can open it for writing.
                using (File.Create(FilePath)) { }
            }

            private void Delete()
            {
                // FilePath is cleared after deletion, so a repeated Dispose or a later finalizer
                // call does nothing.
                if (FilePath == null) return;
                File.Delete(FilePath);
                FilePath = null;
            }
        }
    }
}
