/*
 * A WPF error panel that plays the system Hand sound each time it becomes visible and exposes its
 * title and message as bindable dependency properties. Its onClose handler re-raises the routed
 * event as UsrCtrl_errClose, with the panel as sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Media;

namespace GTAV_Handler.UserControls
{
    /// <summary>
    /// Interaction logic for ErrorMessage.xaml
    /// </summary>
    public partial class ErrorMessage : UserControl
    {
        #region Constructor

        public ErrorMessage()
        {
            InitializeComponent();

            this.IsVisibleChanged += (sender, e) =>
                {
                    // IsVisibleChanged fires when the panel shows and when it hides, so checking
                    // for true NewValue and Visible plays the sound only on showing.
                    if ((bool)e.NewValue == true && this.Visibility == Visibility.Visible)
                    {
                        SystemSounds.Hand.Play();
                    }
                };
        }

        #endregion
        #region Public Members

        /// <summary>
        /// Title and message start as literal placeholder text until the host assigns them.
        /// </summary>
        private static readonly DependencyProperty UsrCtrl_errTitleProperty = DependencyProperty.Register("UsrCtrl_errTitle", typeof(string), typeof(ErrorMessage), new PropertyMetadata("{Title}"));
        public string UsrCtrl_errTitle
        {
            get { return (string)GetValue(UsrCtrl_errTitleProperty); }
            set { SetValue(UsrCtrl_errTitleProperty, value); }
        }
        
        private static readonly DependencyProperty UsrCtrl_errMsgProperty = DependencyProperty.Register("UsrCtrl_errMsg", typeof(string), typeof(ErrorMessage), new PropertyMetadata("{Message}"));
        public string UsrCtrl_errMsg
        {
            get { return (string)GetValue(UsrCtrl_errMsgProperty); }
            set { SetValue(UsrCtrl_errMsgProperty, value); }
        }

        public event EventHandler<RoutedEventArgs> UsrCtrl_errClose;
        /// <summary>
        /// Forwards the original routed event args unchanged, so subscribers see the source that
        /// triggered the close.
        /// </summary>
        private void onClose(object sender, RoutedEventArgs e)
        {
            if (UsrCtrl_errClose != null) UsrCtrl_errClose(this, e);
        }

        #endregion
    }
}
