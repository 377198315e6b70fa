/*
 * Declares Newtonsoft.Json contract types: line-position info, serializer setting enums, XML node
 * interfaces for the converters, and collection and property change notification types. Enums
 * without explicit values number from 0, so each first member is its type's default.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Xml;
namespace Newtonsoft.Json
{
	public interface IJsonLineInfo
	{
		bool HasLineInfo();

		int LineNumber { get; }

		int LinePosition { get; }
	}

	public enum MemberSerialization
	{
	    OptOut,
	    OptIn
	}

	public enum Required
	{
	    Default,
	    AllowNull,
	    Always
	}

	/// <summary>
	/// Implicit values give None 0, Objects 1, Arrays 2 and All 3, so All equals Objects | Arrays.
	/// </summary>
	[Flags]
	public enum PreserveReferencesHandling
	{
	    None,
	    Objects,
	    Arrays,
	    All
	}

	public enum ReferenceLoopHandling
	{
	    Error,
	    Ignore,
	    Serialize
	}

	/// <summary>
	/// Auto is 4 and sits outside the other bits, while All is 3, that is Objects | Arrays, so All
	/// does not include Auto.
	/// </summary>
	[Flags]
	public enum TypeNameHandling
	{
	    None,
	    Objects,
	    Arrays,
	    Auto = 4,
	    All = 3
	}

	/// <summary>
	/// Ignore 1 and Populate 2 combine to IgnoreAndPopulate 3.
	/// </summary>
	[Flags]
	public enum DefaultValueHandling
	{
	    Include,
	    Ignore,
	    Populate,
	    IgnoreAndPopulate = 3
	}

	public enum ObjectCreationHandling
	{
	    Auto,
	    Reuse,
	    Replace
	}

	public enum MissingMemberHandling
	{
	    Ignore,
	    Error
	}

	public enum NullValueHandling
	{
	    Include,
	    Ignore
	}

	public enum ConstructorHandling
	{
	    Default,
	    AllowNonPublicDefaultConstructor
	}

	public enum Formatting
	{
	    None,
	    Indented
	}
}
namespace Newtonsoft.Json.Converters
{
    /// <summary>
    /// Internal, so only code in this assembly can use it; it extends IXmlNode with declaration
    /// fields.
    /// </summary>
    internal interface IXmlDeclaration : IXmlNode
    {
        string Version { get; }
        string Encoding { get; set; }
        string Standalone { get; set; }
    }

    internal interface IXmlElement : IXmlNode
    {
        void SetAttributeNode(IXmlNode attribute);
        string GetPrefixOfNamespace(string namespaceURI);
    }

    public enum JsonDateTimeSerializationMode
    {
        Local,
        Utc,
        Unspecified,
        RoundtripKind
    }
}
namespace Newtonsoft.Json.ObservableSupport
{
    public delegate void AddingNewEventHandler(object sender, AddingNewEventArgs e);

    public interface INotifyCollectionChanged
    {
        event NotifyCollectionChangedEventHandler CollectionChanged;
    }

    public interface INotifyPropertyChanging
    {
        event PropertyChangingEventHandler PropertyChanging;
    }

    /// <summary>
    /// Counting from Add at 0, Reset is 4.
    /// </summary>
    public enum NotifyCollectionChangedAction
    {
        Add,
        Remove,
        Replace,
        Move,
        Reset
    }

    public delegate void NotifyCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e);

    public delegate void PropertyChangingEventHandler(object sender, PropertyChangingEventArgs e);
}
