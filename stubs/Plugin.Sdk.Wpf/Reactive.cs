// Stand-in for the maker's Plugin.Sdk.Wpf: what ReactiveUI needs to activate WPF views and to observe
// their dependency properties (ReactiveUI.WPF's part, which is not served here).
using System;
using System.ComponentModel;
using Expression = System.Linq.Expressions.Expression;
using System.Reactive.Linq;
using System.Reflection;
using System.Windows;
using ReactiveUI;

namespace Plugin.Sdk.Wpf
{
    internal sealed class ViewActivationFetcher : IActivationForViewFetcher
    {
        public int GetAffinityForView(Type view) => typeof(FrameworkElement).IsAssignableFrom(view) ? 10 : 0;

        public IObservable<bool> GetActivationForView(IActivatableView view)
        {
            var element = (FrameworkElement)view;
            var loaded = Observable.FromEventPattern<RoutedEventHandler, RoutedEventArgs>(
                h => element.Loaded += h, h => element.Loaded -= h).Select(_ => true);
            var unloaded = Observable.FromEventPattern<RoutedEventHandler, RoutedEventArgs>(
                h => element.Unloaded += h, h => element.Unloaded -= h).Select(_ => false);
            return loaded.Merge(unloaded).StartWith(element.IsLoaded).DistinctUntilChanged();
        }
    }

    internal sealed class DependencyPropertyObservable : ICreatesObservableForProperty
    {
        public int GetAffinityForObject(Type type, string propertyName, bool beforeChanged = false) =>
            typeof(DependencyObject).IsAssignableFrom(type) && Find(type, propertyName) != null ? 4 : 0;

        public IObservable<IObservedChange<object, object>> GetNotificationForProperty(object sender,
            Expression expression, string propertyName, bool beforeChanged = false, bool suppressWarnings = false)
        {
            var descriptor = Find(sender.GetType(), propertyName);
            return Observable.Create<IObservedChange<object, object>>(observer =>
            {
                EventHandler changed = (_, _) =>
                    observer.OnNext(new ObservedChange<object, object>(sender, expression, descriptor.GetValue(sender)));
                descriptor.AddValueChanged(sender, changed);
                return () => descriptor.RemoveValueChanged(sender, changed);
            });
        }

        private static DependencyPropertyDescriptor Find(Type type, string propertyName) =>
            type.GetField(propertyName + "Property", BindingFlags.Public | BindingFlags.Static |
                                                     BindingFlags.FlattenHierarchy)?.GetValue(null) is DependencyProperty property
                ? DependencyPropertyDescriptor.FromProperty(property, type)
                : null;
    }
}
