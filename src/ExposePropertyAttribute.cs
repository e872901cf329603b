/*
 * A marker attribute with no members, allowed once per property.
 */
using System;

[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class ExposePropertyAttribute : Attribute
{
}
