// Prism の代役（このパッケージレジストリは Prism を配布していない）。プログラムが呼ぶメンバーだけを持つ。
using System.Windows;
using System.Windows.Markup;
using Prism.Ioc;
using Prism.Modularity;
using Unity;

[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Unity")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Mvvm")]

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
    }

    public interface IContainerProvider
    {
        T Resolve<T>();
    }
}

namespace Prism.Modularity
{
    public interface IModuleCatalog
    {
    }
}

namespace Prism.Unity
{
    /// <summary>
    /// 起動時に Unity のコンテナを作り、型の登録、モジュールカタログの構成、シェルの作成をして、シェルをメインウィンドウとして表示する
    /// </summary>
    public abstract class PrismApplication : Application
    {
        public IContainerProvider Container { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var container = new UnityContainerExtension();
            Container = container;
            RegisterTypes(container);
            // This catalog is never used to load anything, unlike Prism, which initializes the
            // catalog's modules during startup.
            ConfigureModuleCatalog(new ModuleCatalog());
            Window shell = CreateShell();
            if (shell != null)
            {
                MainWindow = shell;
                shell.Show();
            }
        }

        protected abstract Window CreateShell();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected virtual void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
        }

        private class UnityContainerExtension : IContainerRegistry, IContainerProvider
        {
            private readonly IUnityContainer _container = new UnityContainer();

            public T Resolve<T>() => _container.Resolve<T>();
        }

        private class ModuleCatalog : IModuleCatalog
        {
        }
    }
}
