using System.Collections.Generic;

namespace DrabeVex;

/// <summary>
/// A user's navigation bar settings, as the page sends them: kept whole, whatever their fields.
/// </summary>
public class NavbarOptions : Dictionary<string, object>
{
}
