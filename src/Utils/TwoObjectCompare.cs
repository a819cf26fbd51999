using System.Collections.Generic;
using System.Linq;

namespace GrowLight_SW_Multi.Utils
{
    public static class TwoObjectCompare
    {
        public static class CompareObject
        {
            /// <summary>
            /// Compares two objects property by property. List properties are equal when they have
            /// the same count and each item of the first list matches an item of the second, in any
            /// order. Nested items are compared with this same method; strings and items without
            /// public properties, such as numbers, with Equals. Other properties are compared with
            /// Equals, so a null value in e1 throws NullReferenceException.
            /// </summary>
            public static bool Compare<T>(T e1, T e2)
            {
                bool isEqual = true;
                bool isFind = false;

                if (e1 is string || e1.GetType().GetProperties().Length == 0)
                {
                    return e1.Equals(e2);
                }

                foreach (var property in e1.GetType().GetProperties())
                {
                    var property2 = e2.GetType().GetProperty(property.Name);

                    // Only List<T> is recognised by its type name; other collections go to Equals
                    // and compare by reference.
                    if (property.PropertyType.Name.Equals("List`1"))
                    {
                        dynamic list_e1 = property.GetValue(e1, null);
                        // A copy of e2's list, so removing its matched items leaves e2 as it was.
                        dynamic list_e2 = new List<object>(((System.Collections.IEnumerable)property2.GetValue(e2, null)).Cast<object>());

                        int count_e1 = list_e1.Count;
                        int count_e2 = list_e2.Count;

                        if (count_e1 == count_e2)
                        {
                            // member count of list property is equal

                            int i1 = list_e1.Count - 1;

                            // Walks backwards because matched items are removed from the copy of
                            // e2's list during the loop.
                            for (; i1 > -1; i1--)
                            {
                                isFind = false;


                                int i2 = list_e2.Count - 1;
                                for (; i2 > -1; i2--)
                                {
                                    
                                    dynamic member_e1 = list_e1[i1];
                                    dynamic member_e2 = list_e2[i2];

                                    isFind = CompareObject.Compare(member_e1, member_e2);
                                    if (isFind)
                                    {
                                        // Removing the match stops one e2 item from matching two
                                        // e1 items, e.g. [A,A] against [A,B] fails.
                                        list_e2.Remove(member_e2);
                                        i2 = -1; //break;
                                        isFind = true;
                                    }

                                    // The last candidate failed, so this e1 item has no match.
                                    if (!isFind && i2 == 0)
                                        return false; //break
                                }
                            }
                        }
                        else
                            return false; //break
                    }
                    else
                    {
                        if (!((property.GetValue(e1, null)).Equals(property2.GetValue(e2, null))))
                        {
                            isEqual = false;
                            return isEqual; //break
                        }
                    }
                }

                return isEqual;
            }
        }
    }
}
