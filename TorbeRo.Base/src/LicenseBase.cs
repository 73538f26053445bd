/*
 * Contract for license logic: building queries, checking values against an optional date range,
 * and describing itself.
 */
using System;

public interface LicenseBase
{   
    string BuildQuery(string first, string second);
    bool MatchesRange(string first, string second, string third, DateTime? startDate, DateTime? endDate);
    string GetDescription();
}
