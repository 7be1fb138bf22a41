/*
 * Tests whether an object's runtime type is constructed directly from a generic definition. For
 * example, a List<int> matches typeof(List<>), but a non-generic subclass of List<int> does not.
 */
using System;

namespace IxdaVik.Extensions
{
    public static class ObjectExtensions
    {
        public static bool IsInstanceOfGenericType(this object self, Type genericType)
        {
            if (!genericType.IsGenericType)
                throw new ArgumentException($"{nameof(genericType)} must be a generic type", nameof(genericType));
            var type = self.GetType();
            return type.IsGenericType && type.GetGenericTypeDefinition() == genericType;
        }
    }
}
