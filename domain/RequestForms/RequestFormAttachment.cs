/*
 * Describes one file attached to a request form: a required FileToken plus optional name, size and
 * type.
 */
using System;

namespace Jalrinix.SparePartManagement.RequestForms;

public class RequestFormAttachment
{
    public Guid RequestFormId { get; set; }
    public string FileToken { get; set; } = null!;
    public string? FileName { get; set; }
    public long? FileSize { get; set; }
    public string? FileType { get; set; }
}
