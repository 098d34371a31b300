/*
 * An attribute allowed only on properties, carrying a settable Name string.
 */
using System;

namespace PELVELIO.Presentation.Utility
{
	[AttributeUsage(AttributeTargets.Property)]
	internal class DomainValidationPropertyAttribute : Attribute
	{
		public string Name { get; set; }
	}
}
