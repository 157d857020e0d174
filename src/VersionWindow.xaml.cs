/*
 * Shows the application name and the major, minor and build parts of the running executable's file
 * version.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;       //Assemblyクラスを使用するために必要

namespace MCenterPListSave
{
    public partial class VersionWindow : Window
    {
        public VersionWindow()
        {
            InitializeComponent();

            //  このアプリケーションの名前
            appName.Content = Setting.AppName;
            //  自分自身の実行ファイルのバージョン情報を取得する
            var fvi = System.Diagnostics.FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            // The revision part of the file version is not shown.
            version.Content = $"Version {fvi.FileMajorPart}.{fvi.FileMinorPart}.{fvi.FileBuildPart}\nCopyright(C) 2019,2020 Example Author";
        }
    }
}
