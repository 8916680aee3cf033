/*
 * Registers assemblies and looks up types, implementations and converters; it keeps compiled
 * catalog attributes per Type and function categories keyed by Guid.
 */
#region

using RENDALOR.Catalogs.Items.Attributes;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

#endregion

// ReSharper disable CheckNamespace

namespace RENDALOR.Reflection;

public interface IContentManager
{
    /// <summary>
    /// A ConcurrentDictionary allows concurrent readers and writers, unlike the plain Dictionary in
    /// FunctionCategories, which needs outside locking whenever it is written concurrently.
    /// </summary>
    ConcurrentDictionary<Type, CatalogedAttribute> CompiledCatalogItems { get; }
    Dictionary<Guid, FunctionCategory> FunctionCategories { get; }
    bool LoadAPIFunctions { get; set; }
    Type Find(string typeName, Type hint = null, params Assembly[] assemblies);
    AssemblyContent Register(Assembly assembly);
    bool RegisterConverter(Type type);
    void FinalizeContentRegistration();
    HashSet<Type> FindImplementations(Type baseType, params Assembly[] assemblies);
}
