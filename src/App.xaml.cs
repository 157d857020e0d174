/*
 * Starts the WPF application with Prism's Unity container, resolves MainWindow from it as the
 * shell window, and lets only one copy run at a time.
 */
using System;
using System.Threading;
using System.Windows;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Unity;

namespace MCenterPListSave
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App
    {
        [STAThread]
        public static void Main()
        {
            // The named semaphore is visible system-wide; isCreated is false when a running
            // instance already made it, and holding it inside using keeps it alive until Run
            // returns.
            using (Semaphore sem = new Semaphore(1, 1, "MCenterPListSave000000", out var isCreated))
            {
                if(!isCreated)
                {
                    return;
                }
                var app = new App();
                app.InitializeComponent();
                app.Run();
            }
        }

        protected override Window CreateShell()
        {
           return Container.Resolve<MainWindow>();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
        }
    }
}
