// Stand-in for the DIP plugin's DSO: a string-keyed dictionary of objects (reference equality).
using System.Collections.Generic;

namespace DIP
{
	public class DSO : Dictionary<string, object> {}
}
