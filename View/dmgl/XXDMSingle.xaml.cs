/*
 * A school-code picker built like the region picker: LoadData binds schools from ArchiveHelpser to
 * the list, and a double-click, OK or Cancel is passed to whoever subscribed to the matching
 * event. LoadData sets no selection, so OK pressed before a row is clicked gives a null school.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Beldevo.Year_2019_Rep.Configuration.Interface;
using Beldevo.Year_2019_Rep.DataTransService;
using Beldevo.Year_2019_Rep.Model;
using WPF.MDI;

namespace Beldevo.Year_2019_Rep.View.dmgl
{
    /// <summary>
    /// 单行学校代码选择
    /// </summary>
    public partial class XXDMSingle : MdiChild, IXXDMSingle
    {
        public event Action<object, ModelSchoolInfo> OnMouseDoubleClickHandler;
        public event Action<object, ModelSchoolInfo> OnOKHandler;
        public event Action<object> OnCancelHandler;

        public XXDMSingle()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// filter 为 true 时只列出 dqdm 地区的学校
        /// </summary>
        public void LoadData(string dqdm, bool filter)
        {
            // In CodeTests, GetSchools("330122") gives 2133012201 and 3133012201, and
            // GetSchools(null) gives all 3 imported schools.
            List<ModelSchoolInfo> schools = ArchiveHelpser.GetSchools(filter ? dqdm : null);
            list.ItemsSource = schools;
        }

        private void Row_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The row's Content is its school; the cast assumes the handler sits on ListViewItem
            // rows.
            if (OnMouseDoubleClickHandler != null) OnMouseDoubleClickHandler(this, (ModelSchoolInfo)((ListViewItem)sender).Content);
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Null reaches subscribers when no row is selected.
            if (OnOKHandler != null) OnOKHandler(this, list.SelectedItem as ModelSchoolInfo);
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            if (OnCancelHandler != null) OnCancelHandler(this);
        }
    }
}
