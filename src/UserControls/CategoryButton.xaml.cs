/*
 * A clickable WPF tile whose background brush and cursor follow hover and enabled state, and which
 * raises Click on mouse-up over its hotSpot element. Three fixed brushes are swapped into the
 * private backgroundColour dependency property, which the markup can bind to.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

namespace GTAV_Handler.UserControls
{
    /// <summary>
    /// Interaction logic for CategoryButton.xaml
    /// </summary>
    public partial class CategoryButton : UserControl
    {
        #region Private Members

        /// <summary>
        /// Registered as a dependency property rather than a plain field, so each brush swap raises
        /// property-change notification for bindings.
        /// </summary>
        private static readonly DependencyProperty backgroundColourProperty = DependencyProperty.Register("backgroundColour", typeof(Brush), typeof(CategoryButton), new PropertyMetadata());
        private Brush backgroundColour
        {
            get { return (Brush)GetValue(backgroundColourProperty); }
            set { SetValue(backgroundColourProperty, value); }
        }

        /// <summary>
        /// Grey brushes for the resting, hovered and disabled states; for example, hovering
        /// lightens each channel from 65 to 128.
        /// </summary>
        private Brush backgroundNormal = new SolidColorBrush(Color.FromRgb(65, 65, 65));
        private Brush backgroundFocus = new SolidColorBrush(Color.FromRgb(128, 128, 128));
        private Brush backgroundDisabled = new SolidColorBrush(Color.FromRgb(35, 35, 35));

        #endregion
        #region Constructor

        public CategoryButton()
        {
            InitializeComponent();

            // Tab navigation skips the control itself.
            this.IsTabStop = false;
            backgroundColour = backgroundNormal;

            // Enabling always resets to the normal brush, even if the pointer is already over
            // hotSpot; the hover brush returns only on the next MouseEnter.
            this.IsEnabledChanged += (sender, e) =>
            {
                if ((bool)e.NewValue == true)
                {
                    backgroundColour = backgroundNormal;
                    hotSpot.Cursor = Cursors.Hand;
                }
                else
                {
                    backgroundColour = backgroundDisabled;
                    hotSpot.Cursor = Cursors.Arrow;
                }
            };

            hotSpot.Cursor = Cursors.Hand;

            // Raised on mouse-up alone, with no matching mouse-down check, and handlers receive
            // null event args.
            hotSpot.MouseUp += (sender, e) =>
            {
                if (Click != null && this.IsEnabled)
                    Click(this, null);
            };

            hotSpot.MouseEnter += (sender, e) =>
            {
                // While disabled, hovering leaves the dark disabled brush in place.
                if (this.IsEnabled == true)
                    backgroundColour = backgroundFocus;
            };

            hotSpot.MouseLeave += (sender, e) =>
            {
                if (this.IsEnabled == true)
                    backgroundColour = backgroundNormal;
            };
        }

        #endregion
        #region Public Members

        /// <summary>
        /// Shows the literal placeholder text until the host sets a category name.
        /// </summary>
        private static readonly DependencyProperty UsrCtrl_categoryNameProperty = DependencyProperty.Register("UsrCtrl_categoryName", typeof(string), typeof(CategoryButton), new PropertyMetadata("{CategoryName}"));
        public string UsrCtrl_categoryName
        {
            get { return (string)GetValue(UsrCtrl_categoryNameProperty); }
            set { SetValue(UsrCtrl_categoryNameProperty, value); }
        }

        public event EventHandler<RoutedEventArgs> Click;

        #endregion
    }
}
