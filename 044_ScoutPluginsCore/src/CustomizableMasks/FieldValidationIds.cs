/*
 * Exposes one fixed Guid as a shared static field so every user compares against the same value.
 */
using System;

namespace Scout.Plugins.Core.CustomizableMasks
{
    public static class FieldValidationIds
    {
        static public Guid FieldValidationCustomTypeId = new Guid("1D39583F-D308-45C0-A593-CEE23BA75931");
    }
}
