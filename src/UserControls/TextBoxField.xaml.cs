/*
 * A labelled text-entry WPF control that exposes its label text, entered value and label width as
 * dependency properties, which the markup and host can bind.
 */
using System.Windows;
using System.Windows.Controls;

namespace GTAV_Handler.UserControls
{
    /// <summary>
    /// Interaction logic for TextBoxField.xaml
    /// </summary>
    public partial class TextBoxField : UserControl
    {
        public TextBoxField()
        {
            InitializeComponent();
        }

        #region Public Members
        
        /// <summary>
        /// The colon belongs to the default string, so a name set by the host replaces the colon
        /// along with the placeholder.
        /// </summary>
        private static readonly DependencyProperty UsrCtrl_fieldNameProperty = DependencyProperty.Register("UsrCtrl_fieldName", typeof(string), typeof(TextBoxField), new PropertyMetadata("{FieldName}:"));
        public string UsrCtrl_fieldName
        {
            get { return (string)GetValue(UsrCtrl_fieldNameProperty); }
            set { SetValue(UsrCtrl_fieldNameProperty, value); }
        }

        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        private static readonly DependencyProperty UsrCtrl_fieldValueProperty = DependencyProperty.Register("UsrCtrl_fieldValue", typeof(string), typeof(TextBoxField), new PropertyMetadata(""));
        public string UsrCtrl_fieldValue
        {
            get { return (string)GetValue(UsrCtrl_fieldValueProperty); }
            set { SetValue(UsrCtrl_fieldValueProperty, value); }
        }

        /// <summary>
        /// Defaults to NaN, which WPF treats as automatic sizing when it is bound to a Width, so an
        /// unset length leaves the label width to layout.
        /// </summary>
        private static readonly DependencyProperty UsrCtrl_fieldNameLengthProperty = DependencyProperty.Register("UsrCtrl_fieldNameLength", typeof(double), typeof(TextBoxField), new PropertyMetadata(double.NaN));
        public double UsrCtrl_fieldNameLength
        {
            get { return (double)GetValue(UsrCtrl_fieldNameLengthProperty); }
            set { SetValue(UsrCtrl_fieldNameLengthProperty, value); }
        }

        #endregion
    }
}
