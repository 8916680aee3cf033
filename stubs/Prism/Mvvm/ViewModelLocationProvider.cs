// Stand-in for Prism's Prism.Mvvm.ViewModelLocationProvider and ViewModelLocator.
using System;
using System.ComponentModel;
using System.Windows;

namespace Prism.Mvvm
{
    /// <summary>
    /// Finds the view model type of a view and creates it through the configured factories.
    /// </summary>
    public static class ViewModelLocationProvider
    {
        private static Func<Type, object> _defaultViewModelFactory = type => Activator.CreateInstance(type);

        private static Func<object, Type, object> _defaultViewModelFactoryWithViewParameter;

        private static Func<Type, Type> _defaultViewTypeToViewModelTypeResolver = viewType =>
        {
            // Convention: Views.XView or Views.X gives ViewModels.XViewModel in the same assembly.
            var viewName = viewType.FullName.Replace(".Views.", ".ViewModels.");
            var suffix = viewName.EndsWith("View") ? "Model" : "ViewModel";
            return viewType.Assembly.GetType(viewName + suffix);
        };

        public static void SetDefaultViewModelFactory(Func<Type, object> viewModelFactory)
        {
            _defaultViewModelFactory = viewModelFactory;
        }

        public static void SetDefaultViewModelFactory(Func<object, Type, object> viewModelFactory)
        {
            _defaultViewModelFactoryWithViewParameter = viewModelFactory;
        }

        public static void SetDefaultViewTypeToViewModelTypeResolver(Func<Type, Type> viewTypeToViewModelTypeResolver)
        {
            _defaultViewTypeToViewModelTypeResolver = viewTypeToViewModelTypeResolver;
        }

        /// <summary>
        /// Creates the view model of the view and hands it to the callback, which usually sets the DataContext.
        /// </summary>
        public static void AutoWireViewModelChanged(object view, Action<object, object> setDataContextCallback)
        {
            var viewModelType = _defaultViewTypeToViewModelTypeResolver(view.GetType());
            if (viewModelType == null)
                return;

            var viewModel = _defaultViewModelFactoryWithViewParameter != null
                ? _defaultViewModelFactoryWithViewParameter(view, viewModelType)
                : _defaultViewModelFactory(viewModelType);

            setDataContextCallback(view, viewModel);
        }
    }

    /// <summary>
    /// Attached property that wires a view to its view model when set to true.
    /// </summary>
    public static class ViewModelLocator
    {
        public static readonly DependencyProperty AutoWireViewModelProperty =
            DependencyProperty.RegisterAttached("AutoWireViewModel", typeof(bool?), typeof(ViewModelLocator), new PropertyMetadata(null, AutoWireViewModelChanged));

        public static bool? GetAutoWireViewModel(DependencyObject obj)
        {
            return (bool?)obj.GetValue(AutoWireViewModelProperty);
        }

        public static void SetAutoWireViewModel(DependencyObject obj, bool? value)
        {
            obj.SetValue(AutoWireViewModelProperty, value);
        }

        private static void AutoWireViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(d))
                return;

            if ((bool?)e.NewValue == true)
                ViewModelLocationProvider.AutoWireViewModelChanged(d, (view, viewModel) =>
                {
                    if (view is FrameworkElement element)
                        element.DataContext = viewModel;
                });
        }
    }
}
