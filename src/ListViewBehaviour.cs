/*
 * Makes a ListView's multi-selection available as a bindable attached IList property. When the
 * attached value changes, the change callback subscribes to the ListView's SelectionChanged, and
 * each selection change writes the ListView's live SelectedItems back into the attached property.
 * ListViewSelectedItemsConverter is a one-way conversion from a ListView to its SelectedItems
 * collection.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MCenterPListSave
{
    /// <summary>
    /// ListViewに、選択行を取得するプロパティをバインディングできるようにする定義
    /// </summary>
    public class ListViewBehaviour
    {
        // DependencyProperty登録
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.RegisterAttached(
                "SelectedItems", typeof(System.Collections.IList), typeof(ListViewBehaviour),
                new PropertyMetadata(SelectedItemsChanged));

        // DependencyPropertyChanged (プロパティの値が変わったとき)
        private static void SelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback runs only when the attached value changes, so the ListView pushes
            // selection updates only after the property has been given a value.
            var element = d as ListView;
            // ListViewのSelectionChangedにハンドラを追加
            element.SelectionChanged += Element_SelectionChanged;
        }

        // ListViewのSelectionChangedハンドラ
        private static void Element_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Writing the live SelectedItems collection back keeps the attached value that
            // bindings read in step with the current selection.
            var element = sender as ListView;
            // DependencyProperRyのValueを、ListViewのSelectedItemsプロパティの値で更新
            element.SetValue(SelectedItemsProperty, element.SelectedItems);
        }

        // 以下、設定/取得用メソッドに必要らしい
        public static void SetSelectedItems(UIElement element, System.Collections.IList value)
            => element.SetValue(SelectedItemsProperty, value);
        /// <summary>
        /// XAML reads and writes the attached property through this static Get/Set pair named after
        /// the registered "SelectedItems"; the getter casts the stored object to IList.
        /// </summary>
        public static System.Collections.IList GetSelectedItems(UIElement element)
            => (System.Collections.IList)element.GetValue(SelectedItemsProperty);
    }

    /// <summary>
    /// ListViewのSelectedItemsをViewModel側で使用できるように変換する定義
    /// </summary>
    public class ListViewSelectedItemsConverter : System.Windows.Data.IValueConverter
    {
        // ListViewのSelectedItemsを返す実装
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo cultureInfo)
        {
            // The binding source is the ListView itself, and its SelectedItems collection is
            // returned.
            return (value as ListView).SelectedItems;
        }
        // 逆変換は非対応
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo cultureInfo)
        {
            throw new NotSupportedException();
        }
    }
}
