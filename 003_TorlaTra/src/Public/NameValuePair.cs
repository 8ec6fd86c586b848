/*
 * Pairs a name with any value; the comparer is explicit, so it is reachable only through an
 * IComparer<NameValuePair> reference and orders by Name.
 */
using System;
using System.Collections.Generic;

namespace TorlaTra.Public
{
    class NameValuePair : IComparer<NameValuePair>
    {
        public string Name {get;set;}
        public object Value { get; set; }

        int IComparer<NameValuePair>.Compare(NameValuePair nvp1, NameValuePair nvp2)
        {
            return nvp1.Name.CompareTo(nvp2.Name);
        }
    }
}
