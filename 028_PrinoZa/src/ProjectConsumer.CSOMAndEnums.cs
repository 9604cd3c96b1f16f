/*
 * Builds the XML body of a SharePoint client query request (the clientquery/2009 schema) as a tree
 * of serializable objects and turns it into a string, next to numeric enums used by the project
 * consumer. A Request holds two lists: ObjectPaths, which says how each object is reached (a
 * constructor, or a property or method on a parent), and Actions, which says what to do with those
 * paths. Each Add method takes the next id from one per-request counter, so ids rise in call
 * order, and later elements refer to earlier ones by that id through ParentId or ObjectPathId.
 * Call ToString after the last Add call to get the XML without a declaration.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace PrinoZa
{
  public partial class ProjectConsumer : SharepointConsumer
  {
    public partial class CSOM
    {
      #region "Constructing requests"

      /// <summary>
      /// An action that refers to an object path by its id; it derives from Element so it can sit
      /// in Actions.Children.
      /// </summary>
      [XmlRoot(ElementName = "ObjectIdentityQuery", Namespace = "http://schemas.microsoft.com/sharepoint/clientquery/2009")]
      public class ObjectIdentityQuery : CSOM.Element
      {
        [XmlAttribute(AttributeName = "ObjectPathId")]
        public int ObjectPathId { get; set; }
      }

      /// <summary>
      /// A single argument, written as a Type attribute with either text content, a nested Object
      /// or an ObjectPathId; string properties left null are omitted from the output by
      /// XmlSerializer.
      /// </summary>
      [XmlRoot(ElementName = "Parameter", Namespace = "http://schemas.microsoft.com/sharepoint/clientquery/2009")]
      public class Parameter
      {
        [XmlAttribute(AttributeName = "Type")]
        public string Type { get; set; }

        [XmlText]
        public string Text { get; set; }

        [XmlElement(ElementName = "Object", Namespace = "http://schemas.microsoft.com/sharepoint/clientquery/2009")]
        public Object Object { get; set; }


        [XmlAttribute(AttributeName = "ObjectPathId")]
        public string ObjectPathId { get; set; }
      }

      /// <summary>
      /// Wraps the list so each entry is written as a repeated Parameter element inside one
      /// Parameters element.
      /// </summary>
      [XmlRoot(ElementName = "Parameters", Namespace = "http://schemas.microsoft.com/sharepoint/clientquery/2009")]
      public class Parameters
      {
        [XmlElement(ElementName = "Parameter", Namespace = "http://schemas.microsoft.com/sharepoint/clientquery/2009")]
        public List<Parameter> Parameter { get; set; }
      }

      /// <summary>
      /// Used both as an object path (with ParentId, from the first AddMethod) and as an action
      /// (with ObjectPathId, from the second); both are strings, so whichever one stays null is
      /// left out of the XML.
      /// </summary>
      [XmlRoot(ElementName = "Method", Namespace = "http://schemas.microsoft.com/sharepoint/clientquery/2009")]
      public class Method : Element
      {
        [XmlElement(ElementName = "Parameters", Namespace = "http://schemas.microsoft.com/sharepoint/clientquery/2009")]
        public Parameters Parameters { get; set; }

        [XmlAttribute(AttributeName = "Name")]
        public string Name { get; set; }

        [XmlAttribute(AttributeName = "ObjectPathId")]
        public string ObjectPathId { get; set; }

        [XmlAttribute(AttributeName = "ParentId")]
        public string ParentId { get; set; }
      }

      [XmlRoot(ElementName = "Object", Namespace = "http://schemas.microsoft.com/sharepoint/clientquery/2009")]
      public class Object
      {
        [XmlAttribute(AttributeName = "Type")]
        public string Type { get; set; }

        [XmlText]
        public string Text { get; set; }
      }

      /// <summary>
      /// XmlSerializer picks the element name from each item's runtime type, and only ObjectPath,
      /// ObjectIdentityQuery and Method are mapped here, so only those types can go in this list.
      /// </summary>
      [XmlRoot(ElementName = "Actions", Namespace = "http://schemas.microsoft.com/sharepoint/clientquery/2009")]
      public class Actions
      {
        [XmlElement(ElementName = "ObjectPath", Type = typeof(ObjectPath), Namespace = "http://schemas.microsoft.com/sharepoint/clientquery/2009")]
        [XmlElement(ElementName = "ObjectIdentityQuery", Type = typeof(ObjectIdentityQuery), Namespace = "http://schemas.microsoft.com/sharepoint/clientquery/2009")]
        [XmlElement(ElementName = "Method", Type = typeof(Method), Namespace = "http://schemas.microsoft.com/sharepoint/clientquery/2009")]
        public List<Element> Children { get; set; }
      }

      [XmlRoot(ElementName = "Constructor", Namespace = "http://schemas.microsoft.com/sharepoint/clientquery/2009")]
      public class Constructor : Element
      {
        [XmlElement(ElementName = "Parameters", Namespace = "http://schemas.microsoft.com/sharepoint/clientquery/2009")]
        public Parameters Parameters { get; set; }

        [XmlAttribute(AttributeName = "TypeId")]
        public string TypeId { get; set; }
      }

      /// <summary>
      /// ParentId is an int, unlike Method's string, so it is always written, even when it is 0.
      /// </summary>
      [XmlRoot(ElementName = "Property", Namespace = "http://schemas.microsoft.com/sharepoint/clientquery/2009")]
      public class Property : Element
      {
        [XmlAttribute(AttributeName = "ParentId")]
        public int ParentId { get; set; }

        [XmlAttribute(AttributeName = "Name")]
        public string Name { get; set; }
      }

      /// <summary>
      /// Same type-to-name mapping as Actions, but for Constructor, Property and Method.
      /// </summary>
      [XmlRoot(ElementName = "ObjectPaths", Namespace = "http://schemas.microsoft.com/sharepoint/clientquery/2009")]
      public class ObjectPaths
      {
        [XmlElement(ElementName = "Constructor", Type = typeof(Constructor), Namespace = "http://schemas.microsoft.com/sharepoint/clientquery/2009")]
        [XmlElement(ElementName = "Property", Type = typeof(Property), Namespace = "http://schemas.microsoft.com/sharepoint/clientquery/2009")]
        [XmlElement(ElementName = "Method", Type = typeof(Method), Namespace = "http://schemas.microsoft.com/sharepoint/clientquery/2009")]
        public List<Element> Children { get; set; }
      }

      [XmlRoot(ElementName = "Request", Namespace = "http://schemas.microsoft.com/sharepoint/clientquery/2009")]
      public class Request
      {
        /// <summary>
        /// Reading getId pre-increments, so a new Request hands out 1, then 2, and so on; every
        /// read uses up an id, so read it only when creating an element.
        /// </summary>
        private int id = 0;
        private int getId { get { return ++id; } }

        [XmlElement(ElementName = "Actions", Namespace = "http://schemas.microsoft.com/sharepoint/clientquery/2009")]
        public Actions Actions { get; set; }

        [XmlElement(ElementName = "ObjectPaths", Namespace = "http://schemas.microsoft.com/sharepoint/clientquery/2009")]
        public ObjectPaths ObjectPaths { get; set; }

        [XmlAttribute(AttributeName = "AddExpandoFieldTypeSuffix")]
        public bool AddExpandoFieldTypeSuffix { get; set; }

        [XmlAttribute(AttributeName = "SchemaVersion")]
        public string SchemaVersion { get; set; }

        [XmlAttribute(AttributeName = "LibraryVersion")]
        public string LibraryVersion { get; set; }

        [XmlAttribute(AttributeName = "ApplicationName")]
        public string ApplicationName { get; set; }

        /// <summary>
        /// The lists are created here so the Add methods can append without null checks.
        /// </summary>
        public Request()
        {
          AddExpandoFieldTypeSuffix = true;
          SchemaVersion = "15.0.0.0";
          LibraryVersion = "15.0.0.0";
          ApplicationName = ".NET Library";
          this.Actions = new Actions();
          this.Actions.Children = new List<CSOM.Element>();
          this.ObjectPaths = new ObjectPaths();
          this.ObjectPaths.Children = new List<CSOM.Element>();
        }

        /// <summary>
        /// Serializes the whole request tree into a string with no XML declaration.
        /// </summary>
        public override string ToString()
        {
          var settings = new XmlWriterSettings();
          settings.OmitXmlDeclaration = true;

          XmlSerializer xsSubmit = new XmlSerializer(this.GetType());

          using (var sww = new System.IO.StringWriter())
          {
            using (XmlWriter writer = XmlWriter.Create(sww, settings))
            {
              // Mapping the empty prefix to the schema namespace makes it the default namespace,
              // so elements carry no prefix and XmlSerializer adds no xsi or xsd declarations.
              var emptyNS = new XmlSerializerNamespaces();
              emptyNS.Add(string.Empty, "http://schemas.microsoft.com/sharepoint/clientquery/2009");

              xsSubmit.Serialize(writer, this, emptyNS);
              return sww.ToString();
            }
          }
        }

        /// <summary>
        /// Adds a Constructor to ObjectPaths and, unless addAction is false, an ObjectPath action
        /// that points at it. On a new request, AddConstructor(g) gets id 1 and its action gets id
        /// 2; pass addAction false when the constructor is needed only as a parent for later paths.
        /// </summary>
        public Element AddConstructor(Guid guid, Parameter param = null, bool addAction = true)
        {
          var constructor = new Constructor()
          {
            Id = getId,
            TypeId = GetText(guid)
          };

          // With no parameter the Parameters element is left null and is not written at all.
          if (param != null)
          {
            constructor.Parameters = new Parameters()
            {
              Parameter = new List<Parameter>()
            };
            constructor.Parameters.Parameter.Add(param);
          }

          this.ObjectPaths.Children.Add(constructor);

          if (addAction)
          {
            AddObjectPath(constructor.Id);
          }

          return constructor;
        }

        /// <summary>
        /// The action gets its own id from the same counter as the paths, so action and path ids
        /// never collide.
        /// </summary>
        public Element AddObjectPath(int objectPathId)
        {
          var objectPath = new CSOM.ObjectPath()
          {
            Id = getId,
            ObjectPathId = objectPathId
          };

          this.Actions.Children.Add(objectPath);

          return objectPath;
        }

        /// <summary>
        /// Adds only an action; the path it points at must already exist under objectPathId.
        /// </summary>
        public Element AddObjectIdentityQuery(int objectPathId)
        {
          var objectIdentityQuery = new ObjectIdentityQuery()
          {
            Id = getId,
            ObjectPathId = objectPathId
          };

          this.Actions.Children.Add(objectIdentityQuery);

          return objectIdentityQuery;
        }

        /// <summary>
        /// parent is dereferenced for its Id, so it must not be null. Continuing the example above,
        /// AddProperty(constructor, "X") gets id 3 with ParentId 1, and its action gets id 4.
        /// </summary>
        public Element AddProperty(Element parent, string name, bool addAction = true)
        {
          var property = new Property()
          {
            Id = getId,
            ParentId = parent.Id,
            Name = name
          };

          this.ObjectPaths.Children.Add(property);

          if (addAction)
          {
            AddObjectPath(property.Id);
          }

          return property;
        }



        /// <summary>
        /// Like AddProperty, but it can carry one parameter and stores the parent id as a string.
        /// </summary>
        public Element AddMethod(Element parent, string name, Parameter param = null, bool addAction = true)
        {
          var method = new Method()
          {
            Id = getId,
            ParentId = parent.Id.ToString(),
            Name = name
          };

          if (param != null)
          {
            method.Parameters = new Parameters()
            {
              Parameter = new List<Parameter>()
            };
            method.Parameters.Parameter.Add(param);
          }

          this.ObjectPaths.Children.Add(method);

          if (addAction)
          {
            AddObjectPath(method.Id);
          }

          return method;
        }



        /// <summary>
        /// Unlike the other overload, this adds the call straight to Actions and creates no object
        /// path, so it acts on a path that already exists. The given entries are copied into a new
        /// list; an empty list still produces an empty Parameters element, while null omits it.
        /// </summary>
        public Element AddMethod(int objectPathId, string name, List<Parameter> param = null)
        {
          var method = new Method()
          {
            Id = getId,
            Name = name,
            ObjectPathId = objectPathId.ToString()
          };

          if (param != null)
          {
            method.Parameters = new Parameters()
            {
              Parameter = new List<Parameter>()
            };
            method.Parameters.Parameter.AddRange(param);
          }

          this.Actions.Children.Add(method);

          return method;
        }

        /// <summary>
        /// Default Guid formatting gives the hyphenated form, so the result is that string wrapped
        /// in braces, like {00000000-0000-0000-0000-000000000000} for an all-zero guid.
        /// </summary>
        public static string GetText(Guid guid)
        {
          return string.Format("{{{0}}}", guid.ToString());
        }
      }
      #endregion
    }

    /// <summary>
    /// Values are set explicitly, so reordering members does not change the numbers that are sent
    /// or compared.
    /// </summary>
    public enum ConstraintType
    {
      NotSpecified = 0,
      AsSoonAsPossible = 1,
      AsLateAsPossible = 2,
      MustStartOn = 3,
      MustFinishOn = 4,
      StartNoEarlierThan = 5,
      StartNoLaterThan = 6,
      FinishNoEarlierThan = 7,
      FinishNoLaterThan = 8,
    };

    public enum CurrencySymbolPosition
    {
      NotSpecified = 0,
      Before = 1,
      After = 2,
      BeforeWithSpace = 3,
      AfterWithSpace = 4,
    };

    public enum CustomFieldRollupType
    {
      NotSpecified = 0,
      Max = 1,
      Min = 2,
      Count = 3,
      Sum = 4,
      Average = 5,
      AverageSublevel = 6,
      CountSublevel = 7,
      CountNonSummary = 8,
      StdDev = 9,
      Formula = 10,
      None = 11
    };

    /// <summary>
    /// The values have gaps, and casting an integer that has no member here gives an unnamed value
    /// without an error.
    /// </summary>
    public enum CustomFieldType
    {
      DATE = 4,
      DURATION = 6,
      COST = 9,
      NUMBER = 15,
      FLAG = 17,
      TEXT = 21,
      FINISHDATE = 27,
    }

    public enum DependencyType
    {
      FinishFinish = 0,
      FinishStart = 1,
      StartFinish = 2,
      StartStart = 3,
    };

    /// <summary>
    /// LastState comes after the last real state, which makes it usable as an upper bound.
    /// </summary>
    public enum JobState
    {
      Unknown = 0,
      ReadyForProcessing = 1,
      SendIncomplete = 2,
      Processing = 3,
      Success = 4,
      Failed = 5,
      FailedNotBlocking = 6,
      ProcessingDeferred = 7,
      CorrelationBlocked = 8,
      Canceled = 9,
      OnHold = 10,
      Sleeping = 11,
      ReadyForLaunch = 12,
      LastState = 13
    };

    public enum LookupTableSortOrder
    {
      UserDefined = 0,
      Ascending = 1,
      Descending = 2,
    };

    public enum ProjectType
    {
      /// <summary>
      /// Several names share a value (Project and MinRequestValue are 0, NewProject and NewOffset
      /// are 100, NewTemplate and MaxRequestValue are 101, InactiveProject and InactiveOffset are
      /// 1000), so ToString on such a value may return either name. The New and Inactive members
      /// are the offset plus the base kind, for example InactiveTemplate 1001 = InactiveOffset 1000
      /// + Template 1.
      /// </summary>
      NotSpecified = -1,
      MinRequestValue = 0,
      Project = 0,
      Template = 1,
      Global = 2,
      ResGlobal = 3,
      LightWeightProject = 4,
      InsertedProject = 5,
      MasterProject = 6,
      TimesheetAdminProject = 7,
      NewProject = 100,
      NewOffset = 100,
      NewTemplate = 101,
      MaxRequestValue = 101,
      NewGlobal = 102,
      NewResGlobal = 103,
      InactiveProject = 1000,
      InactiveOffset = 1000,
      InactiveTemplate = 1001,
      InactiveGlobal = 1002,
    };

    public enum QueueMsgType
    {
      Unknown = 0,
      NotificationMessage = 18,
      ProjectCheckIn = 21,
      ProjectCreate = 22,
      ProjectDelete = 23,
      ProjectPublish = 24,
      ProjectUpdate = 28,
      PublishNotifications = 30,
      QueueCleanup = 31,
    };

    /// <summary>
    /// There is no member for 6, so Year is 7 rather than 6.
    /// </summary>
    public enum StandardRateFormat
    {
      Minute = 1,
      Hour = 2,
      Day = 3,
      Week = 4,
      Month = 5,
      Year = 7,
      Material = 8,
    };

    public enum TaskType
    {
      FixedUnits = 0,
      FixedDuration = 1,
      FixedWork = 2,
      /// <summary>
      /// Dummy is set far from the three real kinds, so it cannot be mistaken for one of them.
      /// </summary>
      Dummy = 1000,
    };

    public enum WorkFormat
    {
      Minute = 1,
      Hour = 2,
      Day = 3,
      Week = 4,
      Month = 5,
    };
  }
}
