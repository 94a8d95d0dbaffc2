/*
 * Static helpers with no shared state: mapping enum values to and from DescriptionAttribute text,
 * converting integers to enums, pulling member names out of lambda expressions, counting
 * duplicates, deleting files without throwing, waiting on tasks with an early break, creating
 * typed lists from a runtime Type and building URL query strings. The four ToEnum overloads all
 * funnel into InternalToEnum, and the two description lookups share one matching rule.
 * WaitOrBreakAll takes its break conditions from WaitOrBreakOptions flags.
 */
namespace TORRELIO.Common
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Net;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    public static class Utility
    {
        /// <summary>
        /// Returns the first DescriptionAttribute text on the enum member, else ToString. A value
        /// that matches no single named member finds no field and falls back to its ToString text,
        /// such as "A, B" for a flags combination or "5" for an undefined (MyEnum)5.
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            FieldInfo fieldInfo = value.GetType().GetField(value.ToString());
            if (fieldInfo != null)
            {
                DescriptionAttribute[] attributes = (DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes.Length > 0)
                {
                    return attributes[0].Description;
                }
            }

            return value.ToString();
        }

        /// <summary>
        /// Walks the enum's public fields in declaration order and returns the first match. A field
        /// with a DescriptionAttribute matches only on its description, and an undecorated field
        /// matches only on its name, both by case-sensitive ordinal comparison. Throws
        /// ArgumentException when nothing matches.
        /// </summary>
        public static T GetEnumValueFromDescription<T>(string description)
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException(string.Format("The specified type {0} is not an enumeration.", typeof(T).Name));
            }

            foreach (FieldInfo field in typeof(T).GetFields())
            {
                DescriptionAttribute attribute = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;

                if (attribute != null)
                {
                    if (attribute.Description == description)
                    {
                        return (T)field.GetValue(null);
                    }
                }
                else
                {
                    if (field.Name == description)
                    {
                        return (T)field.GetValue(null);
                    }
                }
            }

            throw new ArgumentException(string.Format("Found no {0} value matching '{1}'.", typeof(T).Name, description), "description");
        }

        /// <summary>
        /// Matches the same way as GetEnumValueFromDescription, but a miss returns false with value
        /// set to default(T). A non-enum T still throws.
        /// </summary>
        public static bool TryGetEnumValueFromDescription<T>(string description, out T value)
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException(string.Format("The specified type {0} is not an enumeration.", typeof(T).Name));
            }

            foreach (FieldInfo field in typeof(T).GetFields())
            {
                DescriptionAttribute attribute = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;

                if (attribute != null)
                {
                    if (attribute.Description == description)
                    {
                        value = (T)field.GetValue(null);
                        return true;
                    }
                }
                else
                {
                    if (field.Name == description)
                    {
                        value = (T)field.GetValue(null);
                        return true;
                    }
                }
            }

            value = default(T);
            return false;
        }

        /// <summary>
        /// Each overload boxes the integer and hands it to InternalToEnum.
        /// </summary>
        [Obsolete("Use a direct cast instead unless Code Contracts is used.")]
        public static T ToEnum<T>(this byte value)
            where T : struct
        {
            return InternalToEnum<T>(value);
        }

        [Obsolete("Use a direct cast instead unless Code Contracts is used.")]
        public static T ToEnum<T>(this int value)
            where T : struct
        {
            return InternalToEnum<T>(value);
        }

        [Obsolete("Use a direct cast instead unless Code Contracts is used.")]
        public static T ToEnum<T>(this ushort value)
            where T : struct
        {
            return InternalToEnum<T>(value);
        }

        [Obsolete("Use a direct cast instead unless Code Contracts is used.")]
        public static T ToEnum<T>(this uint value)
            where T : struct
        {
            return InternalToEnum<T>(value);
        }

        /// <summary>
        /// The struct constraint admits any value type, so the enum check has to happen at run
        /// time. Enum.ToObject does not require the number to be a defined member, so 7 with an
        /// enum defining only 0 to 2 yields (T)7 rather than an error.
        /// </summary>
        private static T InternalToEnum<T>(object value)
            where T : struct
        {
            Type t = typeof(T);
            if (!t.IsEnum)
            {
                throw new InvalidOperationException(string.Format("Expected an enumeration type, got type {0}.", t.Name));
            }

            return (T)Enum.ToObject(t, value);
        }

        [Obsolete("Use the C# keyword nameof instead.")]
        public static string GetPropertyName<TPropertySource>(Expression<Func<TPropertySource, object>> expression)
        {
            if (expression == null)
            {
                throw new ArgumentNullException("expression");
            }

            LambdaExpression lambda = expression;
            MemberExpression memberExpression;

            // A value-type member such as n => n.Count must be boxed to object, so the body is a
            // Convert UnaryExpression wrapping the member access and has to be unwrapped first.
            if (lambda.Body is UnaryExpression)
            {
                memberExpression = ((lambda.Body as UnaryExpression).Operand as MemberExpression);
            }
            else
            {
                memberExpression = lambda.Body as MemberExpression;
            }

            if (memberExpression == null)
            {
                throw new ArgumentException("You must pass a lambda of the form: 'n => n.PropertyName'.", "expression");
            }

            // The member may be a field as well as a property; either name is returned.
            return memberExpression.Member.Name;
        }

        [Obsolete("Use the C# keyword nameof instead.")]
        public static string GetPropertyName<T>(Expression<Func<T>> expression)
        {
            if (expression == null)
            {
                throw new ArgumentNullException("expression");
            }

            // When T is inferred as the member's own type, no boxing conversion appears, so the
            // body is read directly as the member access.
            var memberExpression = (expression.Body as MemberExpression);
            if (memberExpression == null)
            {
                throw new ArgumentException("You must pass a lambda of the form: '() => Class.Property' or '() => object.Property'.", "expression");
            }

            return memberExpression.Member.Name;
        }

        public static string HexDump(IEnumerable<byte> bytesToDump)
        {
            if (bytesToDump == null)
            {
                throw new ArgumentNullException("bytesToDump");
            }

            // Delegates to Converter.ToHexString with a single space as the separator.
            return Converter.ToHexString(bytesToDump, " ");
        }

        public static IEnumerable<Tuple<T, int>> CountDistinct<T>(IEnumerable<T> values)
        {
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            // Execution is deferred, so values is enumerated only when the result is. Groups use
            // the default equality comparer and come out in order of first appearance, so [a, b,
            // a] gives (a, 2), (b, 1).
            return
                from item in values
                group item by item into g
                select Tuple.Create(g.Key, g.Count());
        }

        /// <summary>
        /// Returns null on success and the caught exception otherwise, including argument errors
        /// for a null or invalid path. File.Delete does not throw for a file that does not exist,
        /// so that case also returns null.
        /// </summary>
        public static Exception TryDeleteFile(string path)
        {
            try
            {
                File.Delete(path);
                return null;
            }
            catch (Exception ex)
            {
                return ex;
            }
        }

        /// <summary>
        /// Returns true if all tasks finish within the timeout and false if it elapses first. A
        /// fault or cancellation that matches the options cancels the linked token, so Task.WaitAll
        /// throws OperationCanceledException instead of waiting for the rest; the caller's token
        /// does the same. Without a matching option, faulted tasks surface as an AggregateException
        /// once all of them have completed.
        /// </summary>
        public static bool WaitOrBreakAll(Task[] tasks, int millisecondsTimeout, CancellationToken cancellationToken, WaitOrBreakOptions waitOrBreakOptions)
        {
            if (tasks == null)
            {
                throw new ArgumentNullException("tasks");
            }

            // -1 is Timeout.Infinite; any other negative value is rejected.
            if (millisecondsTimeout < 0 && millisecondsTimeout != -1)
            {
                throw new ArgumentOutOfRangeException("millisecondsTimeout");
            }

            // Linked so a faulted or canceled task can end the wait early without cancelling the
            // caller's token; the caller's token still ends it too. It is disposed on the way out,
            // which drops its registration on the caller's token.
            using (CancellationTokenSource linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            {
                bool breakForFault = (waitOrBreakOptions & WaitOrBreakOptions.BreakForFault) == WaitOrBreakOptions.BreakForFault;
                bool breakForCancellation = (waitOrBreakOptions & WaitOrBreakOptions.BreakForCancellation) == WaitOrBreakOptions.BreakForCancellation;

                foreach (Task task in tasks)
                {
                    // Continuations are tied to the linked token, so once it is canceled the
                    // remaining ones are canceled rather than run. ExecuteSynchronously asks for
                    // the check to run on the thread that completes the task, so the break follows
                    // the completion closely.
                    task.ContinueWith(item =>
                        {
                            if ((item.IsFaulted && breakForFault) || (item.IsCanceled && breakForCancellation))
                            {
                                linkedTokenSource.Cancel();
                            }
                        },
                        linkedTokenSource.Token,
                        TaskContinuationOptions.ExecuteSynchronously,
                        TaskScheduler.Current);
                }

                return Task.WaitAll(tasks, millisecondsTimeout, linkedTokenSource.Token);
            }
        }

        public static IList CreateGenericListOfType(Type listElementType)
        {
            if (listElementType == null)
            {
                throw new ArgumentNullException("listElementType");
            }

            // Builds a List<T> for the runtime element type and returns it through the non-generic
            // IList. Adding an item of the wrong type then throws ArgumentException, so
            // typeof(int) gives a list that rejects strings.
            return (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(listElementType));
        }

        /// <summary>
        /// A read-only view of the list, without a copy, so later changes to the list show through.
        /// </summary>
        public static IReadOnlyList<T> AsReadOnly<T>(this IList<T> list)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            return new System.Collections.ObjectModel.ReadOnlyCollection<T>(list);
        }

        /// <summary>
        /// Pairs with a null value are dropped, and keys and ToString values are URL-encoded. For
        /// a=1, b=null, c="x y" the result is "?a=1&amp;c=x+y"; with no non-null values it is an
        /// empty string.
        /// </summary>
        public static string AsHttpGetQueryString<T>(this IEnumerable<KeyValuePair<string, T>> parameters)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            StringBuilder stringBuilder = new StringBuilder();

            foreach (var item in parameters.Where(item => item.Value != null))
            {
                stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "&{0}={1}", WebUtility.UrlEncode(item.Key), WebUtility.UrlEncode(item.Value.ToString()));
            }

            if (stringBuilder.Length > 0)
            {
                // Skip first '&', change to '?'.
                stringBuilder[0] = '?';
            }

            return stringBuilder.ToString();
        }
    }
}
