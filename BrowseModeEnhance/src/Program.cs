/*
 * Single-instance entry point. It installs handlers that log any unhandled exception and then
 * exit, and takes a named mutex so that a second copy exits with alreadyRunning. It then
 * initialises MyWindowEyes and, only if Init succeeds, loads the placemarkers and runs a message
 * loop with no main form. The static myWindowEyes and placemarkers fields are the shared state
 * other classes read. Each start-up failure exits with its own Enums.ExitCode value, and
 * StartSTATask runs a function on a new STA thread, returning its result or exception through a
 * Task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BrowseModeEnhance
{
    class Program
    {
        /// <summary>
        /// Held in a static field so the mutex object stays reachable for as long as the message
        /// loop runs.
        /// </summary>
        private static Mutex mutex = null;
        /// <summary>
        /// Set by the Mutex constructor: true only when this process created the named mutex.
        /// </summary>
        private static bool instantiated;

        public static MyWindowEyes myWindowEyes = null;
        public static Placemarkers placemarkers = null;
        public static bool advancedOptions = false;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            //  this handler will catch exceptions occurring on any thread.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            

            //  attach the handler for unhandled exceptions on the current thread.
            //  we need to explicitly set the exception mode - as dotnet otherwise
            //  ignores the catch handler and processes it as usual.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            // Exceptions on the UI thread go to Application_ThreadException, which ends the
            // process through CloseMe.
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

            // The Local\ prefix scopes the name to the current session, so a second launch in the
            // same session gets instantiated false and exits.
            mutex = new System.Threading.Mutex(false, @"Local\{42359D70-7B1D-4723-AD80-9FCA2D34EA2C}", out instantiated);
            
            if (instantiated)
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                try
                {
                    myWindowEyes = new MyWindowEyes();
                    
                    // Placemarkers are loaded only after Init succeeds, because their constructor
                    // reads paths and other classes reach the host through myWindowEyes.
                    if (myWindowEyes != null && myWindowEyes.Init())
                    {
                        placemarkers = new Placemarkers();
                        // Runs a message loop with no form; it lasts until the process exits, for
                        // example through CleanUp.
                        Application.Run();
                    }
                    else
                    {
                        // something went wrong, unable to load
                        Environment.Exit((int)Enums.ExitCode.cantInitMyWindowEyes);
                    }
                }
                catch (Exception ex)
                {
                    // An exception thrown during construction, Init or the message loop is logged,
                    // then the process exits with its own code.
                    MyDebug.Exception(ex);
                    Environment.Exit((int)Enums.ExitCode.exceptionLoadingRunning);
                }
            }
            else
            {
                Environment.Exit((int)Enums.ExitCode.alreadyRunning);
            }
        }

        //  all exceptions on the current thread are processed by this handler.
        private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            // Logs the exception, and the finally block ends the process through CloseMe even if
            // logging throws.
            try
            {
                Exception ex = e.Exception;
                MyDebug.Exception(ex);
            }
            catch (Exception ex)
            {
                MyDebug.Exception(ex);
            }
            finally
            {
                CloseMe();
            }
        }

        //  all unhandled exceptions are processed by this handler.
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The exception object is cast to Exception; if it is anything else, the cast fails,
            // that failure is logged instead, and the finally block still ends the process.
            try
            {
                Exception ex = (Exception)e.ExceptionObject;
                MyDebug.Exception(ex);
            }
            catch (Exception ex)
            {
                MyDebug.Exception(ex);
            }
            finally
            {
                CloseMe();
            }
        }

        /// <summary>
        /// CleanUp ends the process with Environment.Exit, so on success this never returns; only a
        /// failure before the exit is logged and returned from.
        /// </summary>
        public static void CloseMe()
        {
            try
            {
                CleanUp();
            }
            catch (Exception ex)
            {
                MyDebug.Exception(ex);
            }
        }

        /// <summary>
        /// Clears the shared static references, then exits with code 0, including when it is
        /// reached from the exception handlers.
        /// </summary>
        private static void CleanUp()
        {
            if (myWindowEyes != null)
            {
                myWindowEyes = null;
            }

            if (placemarkers != null)
            {
                placemarkers = null;
            }

            Environment.Exit(0);

        }

        /// <summary>
        /// Starts a new thread in a single-threaded apartment and returns at once. The function's
        /// return value or exception completes the task, so reading Result or calling Wait rethrows
        /// a failure wrapped in an AggregateException. The thread is not joined.
        /// </summary>
        public static Task<int> StartSTATask<T>(Func<int> func)
        {
            var tcs = new TaskCompletionSource<int>();
            
            var thread = new Thread(() =>
            {
                try
                {
                    tcs.SetResult(func());
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            });
            
            // The apartment state must be set before Start; setting it on a started thread throws.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            
            return tcs.Task;
        }
    }
}
