/*
 * Base for value objects whose equality rests on the sequence that GetAtomicValues returns, not on
 * identity. Equals compares two objects of the exact same runtime type element by element, in
 * order. GetHashCode XORs the element hashes. EqualOperator and NotEqualOperator let subclasses
 * build == and != that treat two nulls as equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrabeVex.Domain
{
    public abstract class ValueObject
    {
        protected abstract IEnumerable<Object> GetAtomicValues();

        protected static Boolean EqualOperator(ValueObject left, ValueObject right)
        {
            // True when exactly one side is null. When both are null, the next line returns true
            // without calling Equals.
            if (left is null ^ right is null)
            {
                return false;
            }
            return left is null || left.Equals(right);
        }

        protected static Boolean NotEqualOperator(ValueObject left, ValueObject right)
        {
            return !EqualOperator(left, right);
        }

        public override Boolean Equals(Object obj)
        {
            if (obj is null || obj.GetType() != GetType())
            {
                return false;
            }

            var other = (ValueObject)obj;
            using var thisValues = GetAtomicValues().GetEnumerator();
            using var otherValues = other.GetAtomicValues().GetEnumerator();
            Boolean thisHasValue, otherHasValue;
            // The non-short-circuit & advances both enumerators on every pass, so afterwards the
            // flags show whether either sequence had items left; sequences of lengths 2 and 3 end
            // unequal.
            while ((thisHasValue = thisValues.MoveNext()) & (otherHasValue = otherValues.MoveNext()))
            {
                if (thisValues.Current is null ^ otherValues.Current is null)
                {
                    return false;
                }

                if (thisValues.Current?.Equals(otherValues.Current) == false)
                {
                    return false;
                }
            }
            return !thisHasValue && !otherHasValue;
        }

        public override Int32 GetHashCode()
        {
            // Nulls hash as 0. Aggregate has no seed, so GetAtomicValues must yield at least one
            // value, or InvalidOperationException is thrown.
            return GetAtomicValues()
                .Select(x => x != null ? x.GetHashCode() : 0)
                .Aggregate((x, y) => x ^ y);
        }

        protected ValueObject()
        {
        }
    }
}
