/*
 * Presents a TrafficDetails object as read-only, localized properties that are listed through
 * FilteredDescriptor. Each getter reads the current details when it is called, so SetDetails
 * changes the shown values without rebuilding the property list. While no details are set, each
 * getter returns an empty string or 0. Cost and running-time values go through format strings from
 * StringTable. Each request type shows its success and failure counts through the one shared
 * format in BuildStringForRequests. The attributes supply the resource keys for name, description
 * and category, and the positions used by the inherited ordering.
 */
using App.Text;
using TorbeRo.Drive.Remote;

public class TrafficDetailsDescriptor : FilteredDescriptor
{
    private TrafficDetails _details;

    

    /// <summary>
    /// Null is accepted and makes every property show its empty value.
    /// </summary>
    public void SetDetails(TrafficDetails details)
    {
        this._details = details;
    }

    /// <summary>
    /// Orders are compared across the whole list, not per category. This entry at 0 therefore ties
    /// with GetRequestsText at 0, and the two are ordered by their localized display names.
    /// </summary>
    [LocalizedProperty("strWrapperRequestsCost", "strWrapperRequestsCostDescription", "strWrapperCostCategory")]
    [DisplayOrder(0)]
    public string RequestsCostText
    {
        get 
        {
            if(_details == null)
            {
                return string.Empty;
            }

            return string.Format(StringTable.GetText164(), _details.RequestsCost);
        }
    }

    [LocalizedProperty("strWrapperTrafficCost", "strWrapperTrafficCostDescription", "strWrapperCostCategory")]
    [DisplayOrder(1)]
    public string TrafficCostText
    {
        get
        {
            if (_details == null)
            {
                return string.Empty;
            }

            return string.Format(StringTable.GetText164(), _details.TrafficCost);
        }
    }

    [DisplayOrder(2)]
    [LocalizedProperty("strWrapperTotalCost", "strWrapperTotalCostDescription", "strWrapperCostCategory")]
    public string TotalCostText
    {
        get
        {
            if (_details == null)
            {
                return string.Empty;
            }

            // The total is computed from the two cost fields on each read rather than stored.
            return string.Format(StringTable.GetText164(), _details.TrafficCost + _details.RequestsCost);
        }
    }
    
    /// <summary>
    /// Without DisplayOrder this and OutboundBytes take the default position 1000. They sort after
    /// every entry with an explicit order, and by display name among themselves and
    /// RunningTimeText.
    /// </summary>
    [LocalizedProperty("strWrapperInboundTraffic", "strWrapperInboundTrafficDescription", "strWrapperTrafficCategory")]
    public long InboundBytes
    {
        get
        {
            if (_details == null)
            {
                // Returns 0 because the property type is long, so having no details looks the same
                // as zero traffic.
                return 0;
            }

            return _details.Inbound;
        }
    }

    [LocalizedProperty("strWrapperOutboundTraffic", "strWrapperOutboundTrafficDescription", "strWrapperTrafficCategory")]
    public long OutboundBytes
    {
        get
        {
            if (_details == null)
            {
                return 0;
            }

            return _details.Outbound;
        }
    }

    /// <summary>
    /// Request entries use positions 0 to 7, which keeps them in a fixed sequence from Get through
    /// Other.
    /// </summary>
    [DisplayOrder(0)]
    [LocalizedProperty("strWrapperGetRequests", "strWrapperGetRequestsDescription", "strWrapperRequestsCategory")]
    public string GetRequestsText
    {
        get
        {
            if (_details == null)
            {
                return string.Empty;
            }

            return BuildStringForRequests(_details.GetRequestsSuccess, _details.GetRequestsFailed);
        }
    }

    [DisplayOrder(1)]
    [LocalizedProperty("strWrapperPutRequests", "strWrapperPutRequestsDescription", "strWrapperRequestsCategory")]
    public string PutRequestsText
    {
        get
        {
            if (_details == null)
            {
                return string.Empty;
            }

            return BuildStringForRequests(_details.PutRequestsSuccess, _details.PutRequestsFailed);
        }
    }

    [DisplayOrder(2)]
    [LocalizedProperty("strWrapperListRequests", "strWrapperListRequestsDescription", "strWrapperRequestsCategory")]
    public string ListRequestsText
    {
        get
        {
            if (_details == null)
            {
                return string.Empty;
            }

            return BuildStringForRequests(_details.ListRequestsSuccess, _details.ListRequestsFailed);
        }
    }

    [DisplayOrder(3)]
    [LocalizedProperty("strWrapperHeadRequests", "strWrapperHeadRequestsDescription", "strWrapperRequestsCategory")]
    public string HeadRequestsText
    {
        get
        {
            if (_details == null)
            {
                return string.Empty;
            }

            return BuildStringForRequests(_details.HeadRequestsSuccess, _details.HeadRequestsFailed);
        }
    }

    [DisplayOrder(4)]
    [LocalizedProperty("strWrapperPostRequests", "strWrapperPostRequestsDescription", "strWrapperRequestsCategory")]
    public string PostRequestsText
    {
        get
        {
            if (_details == null)
            {
                return string.Empty;
            }

            return BuildStringForRequests(_details.PostRequestsSuccess, _details.PostRequestsFailed);
        }
    }

    [DisplayOrder(5)]
    [LocalizedProperty("strWrapperDeleteRequests", "strWrapperDeleteRequestsDescription", "strWrapperRequestsCategory")]
    public string DeleteRequestsText
    {
        get
        {
            if (_details == null)
            {
                return string.Empty;
            }

            return BuildStringForRequests(_details.DeleteRequestsSuccess, _details.DeleteRequestsFailed);
        }
    }

    [DisplayOrder(6)]
    [LocalizedProperty("strWrapperCopyRequests", "strWrapperCopyRequestsDescription", "strWrapperRequestsCategory")]
    public string CopyRequestsText
    {
        get
        {
            if (_details == null)
            {
                return string.Empty;
            }

            return BuildStringForRequests(_details.CopyRequestsSuccess, _details.CopyRequestsFailed);
        }
    }

    [DisplayOrder(7)]
    [LocalizedProperty("strWrapperOtherRequests", "strWrapperOtherRequestsDescription", "strWrapperRequestsCategory")]
    public string OtherRequestsText
    {
        get
        {
            if (_details == null)
            {
                return string.Empty;
            }

            return BuildStringForRequests(_details.OtherRequestsSuccess, _details.OtherRequestsFailed);
        }
    }

    // miscellaneous category
    [LocalizedProperty("strWrapperRunningTime", "strWrapperRunningTimeDescription")]
    public string RunningTimeText
    {
        // Only two keys are given, so Category falls back to the wrapped property's own category.
        get
        {
            if (_details == null)
            {
                return string.Empty;
            }
            // Uses its own format string, separate from the one shared by the cost entries.
            return string.Format(StringTable.GetText165(), _details.RunningTime);
        }
    }

    /// <summary>
    /// Shared by all eight request properties so their counts appear in the same layout. success is
    /// the first format argument and failed the second.
    /// </summary>
    private string BuildStringForRequests(long success, long failed)
    {
        return string.Format(StringTable.GetText166(), success, failed);
    }
}
