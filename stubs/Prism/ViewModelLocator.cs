// Prism の代役（このパッケージレジストリは Prism を配布していない）。プログラムが呼ぶメンバーだけを持つ。
using System;
using System.Windows;

namespace Prism.Mvvm
{
    /// <summary>
    /// ビューの DataContext に、ビューと同じアセンブリの「ビューの完全名 + ViewModel」のインスタンスを設定する
    /// </summary>
    public static class ViewModelLocator
    {
        public static readonly DependencyProperty AutoWireViewModelProperty =
            DependencyProperty.RegisterAttached("AutoWireViewModel", typeof(bool?), typeof(ViewModelLocator),
                new PropertyMetadata(null, AutoWireViewModelChanged));

        public static bool? GetAutoWireViewModel(DependencyObject obj)
            => (bool?)obj.GetValue(AutoWireViewModelProperty);

        public static void SetAutoWireViewModel(DependencyObject obj, bool? value)
            => obj.SetValue(AutoWireViewModelProperty, value);

        private static void AutoWireViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool?)e.NewValue != true || !(d is FrameworkElement view))
            {
                return;
            }
            Type viewType = view.GetType();
            // Prism instead replaces a .Views. namespace segment with .ViewModels. and creates the
            // view model through the container rather than with Activator.
            Type viewModelType = viewType.Assembly.GetType(viewType.FullName + "ViewModel");
            if (viewModelType != null)
            {
                view.DataContext = Activator.CreateInstance(viewModelType);
            }
        }
    }
}
