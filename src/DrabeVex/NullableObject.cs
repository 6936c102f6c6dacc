/*
 * Wraps a value so that a missing wrapper (null) can be told apart from a wrapper whose Value is
 * null; implicit conversions run both ways, and converting a null wrapper back to T throws
 * NullReferenceException.
 */
namespace DrabeVex
{
    /// <summary>
    /// 可为空的对象
    /// <para>用于区分空对象和未赋值的对象</para>
    /// </summary>
    public class NullableObject<T>
    {
        public NullableObject()
        {
        }

        private NullableObject(T value)
        {
            Value = value;
        }

        public T Value { get; set; }

        public static implicit operator T(NullableObject<T> nullableObject)
        {
            return nullableObject.Value;
        }

        public static implicit operator NullableObject<T>(T objectValue)
        {
            return new NullableObject<T>(objectValue);
        }

    }
}
