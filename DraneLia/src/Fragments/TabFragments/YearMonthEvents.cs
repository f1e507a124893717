/*
 * Pairs an integer index with a list of week view events.
 */
using Com.Taltetix.Weekview;


using System;
using System.Collections.Generic;

namespace DraneLia.Fragments.TabFragments
{
    class YearMonthEvents
    {
        public YearMonthEvents(int index, List<WeekViewEvent> events)
        {
            Index = index;
            // Stores the caller's list itself, so later changes to it show here.
            Events = events;
        }

        public int Index { get; set; }
        public List<WeekViewEvent> Events { get; set; }
    }
}
