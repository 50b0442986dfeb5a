// Stand-in for ConnectionStringNameAttribute of Volo.Abp.Data (not served by the registry).
using System;

namespace Volo.Abp.Data;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
public class ConnectionStringNameAttribute : Attribute
{
    public ConnectionStringNameAttribute(string name)
    {
        Name = name;
    }

    public string Name { get; }
}
