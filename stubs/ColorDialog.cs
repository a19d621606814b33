// Stand-in for the colour picker: a plain window with a text box that shows and takes the colour
// (any text ColorConverter reads) and OK/Cancel.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WPFColorPickerLib
{
    public class ColorDialog : Window
    {
        private readonly TextBox colorBox = new TextBox();

        public ColorDialog()
        {
            Width = 240;
            SizeToContent = SizeToContent.Height;
            Button ok = new Button { Content = "OK", IsDefault = true };
            Button cancel = new Button { Content = "Cancel", IsCancel = true };
            ok.Click += OnOkClick;
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            StackPanel panel = new StackPanel();
            panel.Children.Add(colorBox);
            panel.Children.Add(buttons);
            Content = panel;
        }

        private Color selectedColor;

        public Color SelectedColor
        {
            get { return selectedColor; }
            set { selectedColor = value; colorBox.Text = value.ToString(); }
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            try
            {
                selectedColor = (Color)ColorConverter.ConvertFromString(colorBox.Text);
                DialogResult = true;
            }
            catch (Exception)
            {
                colorBox.Focus();
            }
        }
    }
}
