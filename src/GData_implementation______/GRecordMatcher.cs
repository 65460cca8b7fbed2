/*
 * Pairs a key with a record and tests tuples against both.
 */
using System;

namespace GData_implementation______
{
    public class GRecord
    {
        public int Value;
    }
    
    public class GRecordMatcher
    {
        public GRecord Record;
        public int Key;
        
        public bool MatchesKey(Tuple<int, int, byte> t)
        {
            // The byte item is ignored.
            return (t.Item1 == Key) && (t.Item2 == Record.Value);
        }
    }
}
