// Prism の代役（このパッケージレジストリは Prism を配布していない）。プログラムが呼ぶメンバーだけを持つ。
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;

namespace Prism.Commands
{
    /// <summary>
    /// DelegateCommand と DelegateCommand&lt;T&gt; に共通の部分
    /// </summary>
    public abstract class DelegateCommandBase : ICommand
    {
        private Func<object, bool> _canExecute = _ => true;

        public event EventHandler CanExecuteChanged;

        protected bool CanExecuteCore(object parameter) => _canExecute(parameter);

        /// <summary>
        /// () => SomeProperty のプロパティを CanExecute にし、その所有者がそのプロパティの変更を通知したら CanExecuteChanged を発行する
        /// </summary>
        protected void ObservesCanExecuteCore(Expression<Func<bool>> canExecuteExpression)
        {
            Func<bool> canExecute = canExecuteExpression.Compile();
            _canExecute = _ => canExecute();
            // Here only a single-level property on the owner is observed; Prism's
            // ObservesCanExecute also follows nested property paths.
            if (canExecuteExpression.Body is MemberExpression member
                && Expression.Lambda(member.Expression).Compile().DynamicInvoke() is INotifyPropertyChanged owner)
            {
                owner.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == member.Member.Name)
                    {
                        CanExecuteChanged?.Invoke(this, EventArgs.Empty);
                    }
                };
            }
        }

        bool ICommand.CanExecute(object parameter) => CanExecuteCore(parameter);

        void ICommand.Execute(object parameter) => ExecuteCore(parameter);

        protected abstract void ExecuteCore(object parameter);
    }

    /// <summary>
    /// 引数なしの Action を実行するコマンド
    /// </summary>
    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action _execute;

        /// <summary>
        /// A null executeMethod is accepted here and fails only when Execute runs, unlike Prism,
        /// which throws ArgumentNullException in the constructor.
        /// </summary>
        public DelegateCommand(Action executeMethod)
        {
            _execute = executeMethod;
        }

        public void Execute() => _execute();

        public bool CanExecute() => CanExecuteCore(null);

        public DelegateCommand ObservesCanExecute(Expression<Func<bool>> canExecuteExpression)
        {
            ObservesCanExecuteCore(canExecuteExpression);
            return this;
        }

        protected override void ExecuteCore(object parameter) => Execute();
    }

    /// <summary>
    /// 引数付きの Action を実行するコマンド
    /// </summary>
    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> _execute;

        public DelegateCommand(Action<T> executeMethod)
        {
            _execute = executeMethod;
        }

        public void Execute(T parameter) => _execute(parameter);

        public bool CanExecute(T parameter) => CanExecuteCore(parameter);

        public DelegateCommand<T> ObservesCanExecute(Expression<Func<bool>> canExecuteExpression)
        {
            ObservesCanExecuteCore(canExecuteExpression);
            return this;
        }

        protected override void ExecuteCore(object parameter) => Execute((T)parameter);
    }
}
