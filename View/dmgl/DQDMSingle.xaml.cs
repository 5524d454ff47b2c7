/*
 * A region-code picker that lists regions from ArchiveHelpser and hands the user's choice to its
 * host through events rather than return values. LoadData fills the list. A double-clicked row or
 * the OK button passes the chosen ModelRegionInfo to subscribers, and Cancel passes only the
 * sender.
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
    /// 单行地区代码选择
    /// </summary>
    public partial class DQDMSingle : MdiChild, IDQDMSingle
    {
        public event Action<object, ModelRegionInfo> OnMouseDoubleClickHandler;
        public event Action<object, ModelRegionInfo> OnOKHandler;
        public event Action<object> OnCancelHandler;

        public DQDMSingle()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// filter 为 true 时只列出 dqdm 及其下级地区，并选中代码为 dqdm 的地区
        /// </summary>
        public void LoadData(string dqdm, bool filter)
        {
            // In CodeTests, GetRegions("3301") gives 330100, 330122 and 330127 in that order.
            List<ModelRegionInfo> regions = ArchiveHelpser.GetRegions(filter ? dqdm : null);
            list.ItemsSource = regions;
            // Find gives null when no listed region has code dqdm, which leaves no row selected;
            // with filter false the whole list is searched.
            list.SelectedItem = regions.Find(r => r.DQDM == dqdm);
        }

        private void Row_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // sender is the ListViewItem whose handler fired, so its Content is that row's region;
            // the cast assumes the handler sits on ListViewItem rows.
            if (OnMouseDoubleClickHandler != null) OnMouseDoubleClickHandler(this, (ModelRegionInfo)((ListViewItem)sender).Content);
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // as gives null when no row is selected, so subscribers may receive a null region.
            if (OnOKHandler != null) OnOKHandler(this, list.SelectedItem as ModelRegionInfo);
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            if (OnCancelHandler != null) OnCancelHandler(this);
        }
    }
}
