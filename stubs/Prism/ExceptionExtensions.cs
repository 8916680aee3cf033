// Stand-in for Prism's Prism.ExceptionExtensions: framework exception types to look through for the root exception.
using System;
using System.Collections.Generic;

namespace Prism
{
    public static class ExceptionExtensions
    {
        private static readonly List<Type> _frameworkExceptionTypes = new List<Type>();

        public static void RegisterFrameworkExceptionType(Type frameworkExceptionType)
        {
            if (frameworkExceptionType == null)
                throw new ArgumentNullException(nameof(frameworkExceptionType));
            lock (_frameworkExceptionTypes)
                if (!_frameworkExceptionTypes.Contains(frameworkExceptionType))
                    _frameworkExceptionTypes.Add(frameworkExceptionType);
        }

        /// <summary>
        /// The first inner exception that is not of a registered framework type.
        /// </summary>
        public static Exception GetRootException(this Exception exception)
        {
            var root = exception;
            while (root?.InnerException != null && _frameworkExceptionTypes.Contains(root.GetType()))
                root = root.InnerException;
            return root;
        }
    }
}
