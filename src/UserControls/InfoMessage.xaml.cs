/*
 * A WPF information panel, parallel to the error panel, that plays the system Asterisk sound on
 * becoming visible and exposes bindable title and message text. Its onClose handler passes the
 * routed event on as UsrCtrl_infoClose, with the panel as sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Media;

namespace GTAV_Handler.UserControls
{
    /// <summary>
    /// Interaction logic for InfoMessage.xaml
    /// </summary>
    public partial class InfoMessage : UserControl
    {
        #region Constructor

        public InfoMessage()
        {
            InitializeComponent();

            this.IsVisibleChanged += (sender, e) =>
                {
                    // Both the show and hide transitions raise this handler, so the sound plays
                    // only when NewValue is true and the panel is Visible.
                    if ((bool)e.NewValue == true && this.Visibility == Visibility.Visible)
                    {
                        SystemSounds.Asterisk.Play();
                    }
                };
        }

        #endregion
        #region Public Members

        /// <summary>
        /// Both text properties default to literal placeholders until the host sets them.
        /// </summary>
        private static readonly DependencyProperty UsrCtrl_infoTitleProperty = DependencyProperty.Register("UsrCtrl_infoTitle", typeof(string), typeof(InfoMessage), new PropertyMetadata("{Title}"));
        public string UsrCtrl_infoTitle
        {
            get { return (string)GetValue(UsrCtrl_infoTitleProperty); }
            set { SetValue(UsrCtrl_infoTitleProperty, value); }
        }
        
        private static readonly DependencyProperty UsrCtrl_infoMsgProperty = DependencyProperty.Register("UsrCtrl_infoMsg", typeof(string), typeof(InfoMessage), new PropertyMetadata("{Message}"));
        public string UsrCtrl_infoMsg
        {
            get { return (string)GetValue(UsrCtrl_infoMsgProperty); }
            set { SetValue(UsrCtrl_infoMsgProperty, value); }
        }

        public event EventHandler<RoutedEventArgs> UsrCtrl_infoClose;
        /// <summary>
        /// Passes the original routed event args through unchanged, so subscribers can see what
        /// triggered the close.
        /// </summary>
        private void onClose(object sender, RoutedEventArgs e)
        {
            if (UsrCtrl_infoClose != null) UsrCtrl_infoClose(this, e);
        }

        #endregion
    }
}
