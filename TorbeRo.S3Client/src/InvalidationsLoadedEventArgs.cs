/*
 * Event data that carries a loaded list of invalidations and whether loading finished. IsComplete
 * is fixed by the constructor, because its setter is private.
 */
using System;
using System.Collections.Generic;

public class InvalidationsLoadedEventArgs : EventArgs
{

    public List<Invalidation> invalidations;

    private bool m_isComplete;

    public bool IsComplete
    {
        get { return m_isComplete; }
        private set { m_isComplete = value; }
    }

    public InvalidationsLoadedEventArgs(List<Invalidation> invalidationList, bool isComplete)
    {
        IsComplete = isComplete;
        invalidations = invalidationList;
    }
}
