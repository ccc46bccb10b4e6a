/*
 * Job header fields; the strings start empty and ReportDate defaults to the local date at
 * construction.
 */
using System;

namespace Offcut.Logic.Core;

public sealed class JobHeader
{
    public string JobName { get; set; } = string.Empty;
    public string SiteAddress { get; set; } = string.Empty;
    public string Customer { get; set; } = string.Empty;
    public DateOnly ReportDate { get; set; } = DateOnly.FromDateTime(DateTime.Today);
}
