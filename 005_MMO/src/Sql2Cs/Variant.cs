/*
 * Holds a T together with an IsNull flag. The parameterless constructor starts empty, and any
 * assignment through Value, including the value constructor, clears the flag. GetValOrDefault and
 * ToString respect the flag; the implicit conversion to T does not.
 */
namespace Sql2Cs
{
    /// <summary>
    /// A column value of a static data row, which may hold no value (an SQL NULL).
    /// </summary>
    public class Variant<T>
    {
        private T m_value;

        public Variant()
        {
            IsNull = true;
        }

        public Variant(T value)
        {
            Value = value;
        }

        public bool IsNull { get; private set; }

        public T Value
        {
            get { return m_value; }
            set
            {
                m_value = value;
                IsNull = false;
            }
        }

        public T GetValOrDefault(T defaultValue)
        {
            return IsNull ? defaultValue : m_value;
        }

        public static implicit operator T(Variant<T> variant)
        {
            // An empty variant converts to default(T), such as 0 for int, so only IsNull tells it
            // apart from a stored 0.
            return variant.m_value;
        }

        public override string ToString()
        {
            return IsNull ? string.Empty : System.Convert.ToString(m_value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
