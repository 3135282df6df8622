/*
 * Generic container pairing a list of items with a separate integer result count.
 */
using System.Collections.Generic;

namespace _evvaRen.Models
{
    public class JsonList<T>
    {
        public List<T> ReturnList { get; set; }

        public int TotalResults { get; set; }
    }
}
