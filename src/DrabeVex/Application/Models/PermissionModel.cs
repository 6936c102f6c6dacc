/*
 * Pairs a permission kind with an integer value in a plain settable model.
 */
using DrabeVex.Security;

namespace DrabeVex.Application.Models
{
	public class PermissionModel
	{
		public PermissionKind Kind { get; set; }

		public int Value { get; set; }
	}
}
