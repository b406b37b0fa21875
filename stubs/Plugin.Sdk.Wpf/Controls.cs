// Stand-in for the maker's Plugin.Sdk.Wpf: the touch input, the converter and the theme that views use.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Plugin.Sdk.Wpf.Controls;
using ReactiveUI;
using Resto.Front.Api.UI;

namespace Plugin.Sdk.Wpf.Controls
{
    /// <summary>A text input that, touched, asks the cashier for its text on the host's keyboard.</summary>
    public class TouchInputWithDescription : TextBox
    {
        public static readonly DependencyProperty ViewManagerProperty = DependencyProperty.Register(
            nameof(ViewManager), typeof(IViewManager), typeof(TouchInputWithDescription));

        public IViewManager ViewManager
        {
            get => (IViewManager)GetValue(ViewManagerProperty);
            set => SetValue(ViewManagerProperty, value);
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            if (ViewManager == null)
            {
                base.OnPreviewMouseDown(e);
                return;
            }

            e.Handled = true;
            Text = ViewManager.ShowKeyboard(Name, Text);
        }
    }
}

namespace Plugin.Sdk.Wpf.Converters
{
    /// <summary>bool to Visibility: true is Hidden.</summary>
    public sealed class TrueToHiddenConverter : IBindingTypeConverter
    {
        public int GetAffinityForObjects(Type fromType, Type toType) =>
            fromType == typeof(bool) && toType == typeof(Visibility) ? 100 : 0;

        public bool TryConvert(object from, Type toType, object conversionHint, out object result)
        {
            result = from is true ? Visibility.Hidden : Visibility.Visible;
            return true;
        }
    }
}

namespace Plugin.Sdk.Wpf.Services
{
    public sealed class ResourceService
    {
        /// <summary>Merges the SDK's touch-sized theme into the view's resources.</summary>
        public void SetTheme(ResourceDictionary resources)
        {
            var theme = new ResourceDictionary();
            foreach (var type in new[] { typeof(Button), typeof(TouchInputWithDescription) })
                theme[type] = new Style(type)
                {
                    Setters =
                    {
                        new Setter(FrameworkElement.MinHeightProperty, 40d),
                        new Setter(TextElement.FontSizeProperty, 16d)
                    }
                };
            resources.MergedDictionaries.Add(theme);
        }
    }
}
