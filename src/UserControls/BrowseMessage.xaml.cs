/*
 * A WPF user control whose onBrowse handler re-raises the incoming routed event as
 * UsrCtrl_onBrowse, with this control as sender instead of the original source.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace GTAV_Handler.UserControls
{
    /// <summary>
    /// Interaction logic for BrowseMessage.xaml
    /// </summary>
    public partial class BrowseMessage : UserControl
    {
        public BrowseMessage()
        {
            InitializeComponent();
        }

        public event EventHandler<RoutedEventArgs> UsrCtrl_onBrowse;
        private void onBrowse(object sender, RoutedEventArgs e)
        {
            if (UsrCtrl_onBrowse != null) UsrCtrl_onBrowse(this, e);
        }
    }
}
