using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace MainWebInstallerPack
{
    public class App : Application
    {
        private MainWindow window;
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            window = new MainWindow();
            window.Show();

            // Loaded is raised through this dispatcher, so the wait lets it run queued work.
            while (!this.window.IsLoaded)
                this.Dispatcher.Invoke(() => { }, DispatcherPriority.Background);

            if (this.window.IsLoaded)
            {
                var updateTask = new Task(
                    () =>
                    {
                        window.IsInstallationCandidate();
                    });

                updateTask.Start(); // launch the task, it will run in the asynchronously

                updateTask.ContinueWith((t) =>
                {
                    if (window.isCandidate==true)
                    {
                        Thread.Sleep(2000);

                        window.Unpack();

                        if (window.isRunning == true)
                            this.Dispatcher.Invoke(
                           () =>
                           {
                               App.Current.Shutdown(-1);
                           });
                    }
                    else
                    {
                        Thread.Sleep(5000);

                        this.Dispatcher.Invoke(
                          () =>
                          {
                              App.Current.Shutdown(-1);
                          });
                    }

                });
            }
        }



        [System.STAThreadAttribute()]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public static void Main()
        {
            App app = new App();
            app.Run();
        }
    }
}
