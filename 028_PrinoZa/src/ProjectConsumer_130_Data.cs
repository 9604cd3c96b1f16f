/*
 * Converts a parsed MPP schedule into a draft project of tasks, links, resources and assignments,
 * and exchanges project data with the server over REST and CSOM client-query XML. ProjectSetData
 * walks the file's tasks, relations, resources and assignments in that order. It uses the draft's
 * TaskLookup and ResourceLookup, keyed by UniqueID, so later stages can reach objects built
 * earlier. Reading fetches collections, queues their related objects in project.Items, then fills
 * them all from one batch request. Writing checks the project out, posts the draft's created and
 * updated items, then publishes and polls until IsCheckedOut reads False; ClientObject supplies
 * the JSON and HTTP method every object uses.
 */
using System;
using System.Xml;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using System.Dynamic;
using ValdeTra.Mpp;


using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PrinoZa.Utils.ExtensionMethods;

namespace PrinoZa
{
    public partial class ProjectConsumer : SharepointConsumer
    {
		#region Project

		/// <summary>
		/// Tasks must be built before relations and assignments, because those index TaskLookup by
		/// UniqueID and a missing key throws KeyNotFoundException.
		/// </summary>
		void ProjectSetData(PublishedProject project, ValdeTra.Mpp.MPPFile file)
		{

			// ProjectHeader
			//
			project.Draft = new DraftProject(project.Id, project.Name, file.ProjectHeader.StartDate);
			// isCustom is true when any listed setting differs from the default shown beside it
			// (unset status date, week start 0, fiscal year 1, 8 and 40 hours, USD, 2 digits,
			// "$"); only then are the draft's header properties filled, otherwise they stay unset.
			var isCustom =
				file.ProjectHeader.StatusDate != DateTime.MinValue ||
				file.ProjectHeader.WeekStartDay != 0 ||
				file.ProjectHeader.FiscalYear != 1 ||
				file.DefaultSettings.DefaultHoursInDay != 8 ||
				file.DefaultSettings.DefaultHoursInWeek != 40 ||
				file.CurrencySettings.getCurrencyName() != "USD" ||
				file.CurrencySettings.CurrencyDigits != 2 ||
				file.CurrencySettings.CurrencySymbol != "$";
			if (isCustom)
			{
				project.Draft.StatusDate = file.ProjectHeader.StatusDate;
				project.Draft.WeekStartDay = (short)file.ProjectHeader.WeekStartDay;
				project.Draft.FiscalYearStartMonth = (short)file.ProjectHeader.FiscalYear;
				// Hours become minutes: 8 hours per day gives 480, 40 per week gives 2400.
				project.Draft.MinutesPerDay = (short)file.DefaultSettings.DefaultHoursInDay * 60;
				project.Draft.MinutesPerWeek = (short)file.DefaultSettings.DefaultHoursInWeek * 60;
				project.Draft.DaysPerMonth = (short)file.DefaultSettings.DefaultDaysPerMonth;
				project.Draft.CurrencyCode = file.CurrencySettings.getCurrencyName();
				project.Draft.CurrencyDigits = file.CurrencySettings.CurrencyDigits;
				project.Draft.CurrencyPosition = file.CurrencySettings.SymbolPosition.ToCSOMSymbolPosition();
				project.Draft.CurrencySymbol = file.CurrencySettings.CurrencySymbol;
				project.Draft.Description = "Project Plan 365";
			};

			// Tasks
			//
			DraftTask draftPrevTask = null;
			foreach (ValdeTra.Mpp.Task t in file.AllTasks)
			{
				// A task with UniqueID 0 gets no draft task and no TaskLookup entry, and a child
				// of such a task gets no ParentId.
				if (t.UniqueID != 0)
				{
					var draftTask = new DraftTask(project.Draft);
					project.Draft.TaskLookup.Add(t.UniqueID, draftTask);
					if (t.ParentTask != null && t.ParentTask.UniqueID != 0)
					{
						// The parent must appear earlier in AllTasks than its children, since its
						// entry is read from TaskLookup here.
						var chid = project.Draft.TaskLookup[t.ParentTask.UniqueID];
						draftTask.CreationInformation.ParentId = chid.Id;
					}
					if (draftPrevTask != null)
					{
						// Each task is placed after the previously created one, so the file's row
						// order is kept; the first task has no AddAfterId.
						draftTask.CreationInformation.AddAfterId = draftPrevTask.Id;
					}
					if (!t.IsNull)
					{
						if (t.Duration.Duration == 0)
						{
							// A zero-length duration is sent explicitly as "0d".
							draftTask.CreationInformation.Duration = "0d";
						}
						draftTask.CreationInformation.Name = t.Name;
						draftTask.CreationInformation.Notes = t.NotesText;
					}

					// Assigned for null tasks too, so a blank row still serves as the AddAfterId
					// anchor of the next task.
					draftPrevTask = draftTask;

					SetTaskData(draftTask, t);

				}
			}

			// Relations
			//
			foreach (MPPRelation r in file.GetAllRelations())
			{
				// Both ends of every relation must be in TaskLookup; a relation that touches a
				// UniqueID 0 task throws here.
				var draftRelTask = project.Draft.TaskLookup[r.RelTask.UniqueID];
				var draftParentTask = project.Draft.TaskLookup[r.ParentTask.UniqueID];
				var link = new DraftLink(project.Draft, draftRelTask, draftParentTask, (int)r.Type);
			}

			// Resources
			//
			foreach (ValdeTra.Mpp.Resource res in file.AllResources)
			{
				// Only non-null work resources become draft resources, so ResourceLookup holds
				// nothing else.
				if (res.IsNull)
				{
					continue;
				}
				if (!res.IsWork())
				{
					continue;
				}
				var draftRes = new DraftResource(project.Draft, res.Name);
				project.Draft.ResourceLookup.Add(res.UniqueID, draftRes);
				SetResourceData(draftRes, res);

			}

			// Assignments
			//
			foreach (ValdeTra.Mpp.ResourceAssignment assign in file.AllResourceAssignments)
			{
				// Assignments whose resource is missing or was not put in ResourceLookup above are
				// dropped; their task must still be in TaskLookup.
				if (assign.Resource == null)
				{
					continue;
				}
				if (!project.Draft.ResourceLookup.ContainsKey(assign.Resource.UniqueID))
				{
					continue;
				}
				var draftTask = project.Draft.TaskLookup[assign.Task.UniqueID];
				var draftRes = project.Draft.ResourceLookup[assign.Resource.UniqueID];
				var draftAssign = new DraftAssignment(project.Draft, draftTask, draftRes);
				SetAssignmentData(draftAssign, assign);
			}
		}

		/// <summary>
		/// Null tasks and automatically scheduled summary tasks return at once, keeping only the
		/// creation information set by the caller and no Custom dictionary.
		/// </summary>
		void SetTaskData(DraftTask draftTask, ValdeTra.Mpp.Task task)
		{
			if (task.IsNull)
			{
				return;
			}
			if (task.Summary.Bool && !task.IsManual)
			{
				return;
			}
			draftTask.CreationInformation.IsManual = task.IsManual;
			draftTask.Name = task.Name;

			// Only the date part is kept, so a start at 08:00 on a given day becomes midnight of
			// that day.
			draftTask.Start = task.Start.Date;
			draftTask.Finish = task.Finish.Date;
			draftTask.Deadline = task.Deadline.Date;
			draftTask.ConstraintStartEnd = task.ConstraintDate.Date;

			draftTask.FixedCost = (double)task.FixedCost.Cost;
			draftTask.IsActive = task.Active.Bool;
			draftTask.IsManual = task.IsManual;
			draftTask.IsMarked = task.Marked.Bool;
			draftTask.IsMilestone = task.Milestone.Bool;
			draftTask.Priority = task.Priority;
			draftTask.TaskType = (TaskType)task.Type.TaskType;
			// The file's constraint value is shifted up by one before the cast, so file value 0
			// becomes enum value 1.
			draftTask.ConstraintType = (ConstraintType)task.ConstraintType.Type + 1;

			// Zero durations and work pass through GetSpan, which turns them into
			// TimeSpan.MinValue so they are still serialized.
			draftTask.DurationTimeSpan = GetSpan(task.Duration.Span());
			draftTask.WorkTimeSpan = GetSpan(task.Work.Span());

			draftTask.PercentComplete = (int)task.PercentComplete.Percent;

			// Custom
			draftTask.Custom = new Dictionary<string, object>();
			// For each value in ecf.Task_Values whose uid matches this task, Task_Fields at
			// val.fieldid supplies the EnterpriseId used as the key; two values with the same
			// field for one task make Add throw.
			if (ecf != null && ecf.Task_Values != null)
			{
				foreach (var val in ecf.Task_Values)
				{
					if (val.uid == task.UniqueID)
					{
						var cf = (CustomField)ecf.Task_Fields[val.fieldid];
						draftTask.Custom.Add(cf.EnterpriseId, val.value);
					}
				}
			}

		}

		/// <summary>
		/// Text fields are copied only when not empty, so an empty value in the file leaves the
		/// draft property unset and out of the serialized JSON.
		/// </summary>
		void SetResourceData(DraftResource draftRes, ValdeTra.Mpp.Resource res)
		{

			#region Properties

			if (res.Phonetics != string.Empty) draftRes.Phonetics = res.Phonetics;
			// Initials are sent unless they are just the first letter of the name: a resource
			// "Design" with initials "D" is skipped, while "DS" or "X" is sent.
			if ((res.Initials.Length != 1) || (!res.Name.StartsWith(res.Initials)))
			{
				draftRes.Initials = res.Initials;
			}
			if (res.Group != string.Empty) draftRes.Group = res.Group;
			if (res.EmailAddress != string.Empty) draftRes.Email = res.EmailAddress;
			draftRes.CostPerUse = (double)res.CostPerUse.Cost;
			if (res.Code != string.Empty) draftRes.Code = res.Code;
			draftRes.StandardRate = (double)res.StandardRate.Cost;
			if (res.MaxUnits.Percent != 100)
			{
				draftRes.MaximumCapacity = (double)res.MaxUnits.Percent / 1000000;
			}
			if (res.IsMaterial() || res.IsCost())
			{
				draftRes.StandardRateUnits = StandardRateFormat.Material;
				draftRes.MaterialLabel = string.IsNullOrEmpty(res.MaterialLabel) ? " " : res.MaterialLabel;
			};

			// Custom
			draftRes.Custom = new Dictionary<string, object>();
			// Resource custom values follow the same uid and fieldid matching as tasks, using
			// Resource_Values and Resource_Fields.
			if (ecf != null && ecf.Resource_Values != null)
			{
				foreach (var val in ecf.Resource_Values)
				{
					if (val.uid == res.UniqueID)
					{
						var cf = (CustomField)ecf.Resource_Fields[val.fieldid];
						draftRes.Custom.Add(cf.EnterpriseId, val.value);
					}
				}
			}

			#endregion

		}

		void SetAssignmentData(DraftAssignment draftAssign, ValdeTra.Mpp.ResourceAssignment assign)
		{

			// Units other than 100 percent are sent as a fraction, so 50 becomes 0.5; 100 percent
			// leaves ResourceCapacity unset.
			if (assign.Units.Percent != 100)
			{
				draftAssign.ResourceCapacity = (double)assign.Units.Percent / 100;
			}

		}

		#endregion

		#region Utils

		/// <summary>
		/// With DefaultValueHandling.Ignore a TimeSpan.Zero would be dropped from the JSON;
		/// MinValue is not the default, so it is written, and TimespanConverter writes it as zero.
		/// </summary>
		TimeSpan GetSpan(TimeSpan span)
		{
			return span == TimeSpan.Zero ? TimeSpan.MinValue : span;
		}

		/// <summary>
		/// The stream is rewound first; language is set before processing and the date pattern
		/// built from it afterwards. Any failure is rethrown as MPXException with key
		/// "kException_SAVE_OPEN" and the original exception inside.
		/// </summary>
		ValdeTra.Mpp.MPPFile OpenMPP(Stream stream)
		{
			ValdeTra.Mpp.MPPFile file = new ValdeTra.Mpp.MPPFile();
			stream.Seek(0, SeekOrigin.Begin);
			try
			{
				file.Lang = lang;
				file.process(stream);
				file.DatePattern = new MPPDatePattern(file.Lang);
			}
			catch (Exception e)
			{
				throw new MPXException("kException_SAVE_OPEN", e);
			}
			return file;
		}

		/// <summary>
		/// Builds an empty MPP file in the current language, optionally based on the given global
		/// file.
		/// </summary>
		ValdeTra.Mpp.MPPFile CreateMPP(ValdeTra.Mpp.MPPFile global = null)
		{
			return new ValdeTra.Mpp.MPPFile(lang, true, global, false, false);
		}

		/// <summary>
		/// REST mode returns the d.results array of the Projects endpoint, or an empty array on any
		/// error. CSOM mode queries name, id, checkout state, owner and checkout date, and takes
		/// the innermost last element of the response array.
		/// </summary>
		private JArray GetProjects(bool isRest = true)
		{
			if (isRest)
			{
				try
				{
					var resp = RestRequest($"ProjectServer/Projects", "GET", "", true);
					var jsonResults = JObject.Parse(resp);
					var jsonProjects = jsonResults["d"]["results"] as JArray;
					return jsonProjects;
				}
				catch(Exception e)
				{
					return new JArray();
				}
			}
			else
			{
				string req = @"<Request AddExpandoFieldTypeSuffix=""true"" SchemaVersion=""15.0.0.0"" LibraryVersion=""16.0.0.0"" ApplicationName="".NET Library"" xmlns=""http://schemas.microsoft.com/sharepoint/clientquery/2009""><Actions><ObjectPath Id=""20"" ObjectPathId=""19"" /><Query Id=""21"" ObjectPathId=""19""><Query SelectAllProperties=""false""><Properties /></Query><ChildItemQuery SelectAllProperties=""false""><Properties><Property Name=""Name"" ScalarProperty=""true"" /><Property Name=""Id"" ScalarProperty=""true"" /><Property Name=""IsCheckedOut"" ScalarProperty=""true"" /><Property Name=""Owner""><Query SelectAllProperties=""false""><Properties><Property Name=""LoginName"" ScalarProperty=""true"" /></Properties></Query></Property><Property Name=""CheckedOutBy""><Query SelectAllProperties=""false""><Properties><Property Name=""LoginName"" ScalarProperty=""true"" /></Properties></Query></Property><Property Name=""CheckedOutDate"" ScalarProperty=""true"" /></Properties></ChildItemQuery></Query></Actions><ObjectPaths><Property Id=""19"" ParentId=""1"" Name=""Projects"" /><Constructor Id=""1"" TypeId=""{3a609e5f-e2a1-497c-87a2-e5e8a781c096}"" /></ObjectPaths></Request>";
				string rc = CSOMRequest(req);
				var xx = JArray.Parse(rc).Last.Last.Last as JArray;
				return xx;
			}
		}

		#endregion

		void ProjectGetDataRest()
		{
			ProjectGetItemsRest();
		}

		/// <summary>
		/// Custom fields and project properties load first; then the draft versions of tasks,
		/// links, resources and assignments are fetched. Their related objects are only queued in
		/// project.Items, and one batch GET fills them, matching responses to items by position; if
		/// the count differs nothing is updated.
		/// </summary>
		void ProjectGetItemsRest()
		{
			ProjectGetCustomFields();
			ProjectGetProperties();
			ProjectGetItems(project.Tasks, true);
			ProjectGetItems(project.TaskLinks, true);
			ProjectGetItems(project.ProjectResources, true);
			ProjectGetItems(project.Assignments, true);
			foreach (PublishedTask item in project.Tasks.Items)
			{
				ProjectGetItem(item.Parent, false);
			}
			foreach (PublishedLink item in project.TaskLinks.Items)
			{
				ProjectGetItem(item.Start, false);
				ProjectGetItem(item.End, false);
			}
			foreach (PublishedAssignment item in project.Assignments.Items)
			{
				ProjectGetItem(item.Task, false);
				ProjectGetItem(item.Resource, false);
			}
			string[] re = RestRequestGetBatch(project.Items);
			int i = 0;
			if (re.Length == project.Items.Count)
			{
				foreach (ClientObject item in project.Items)
				{
					item.Update(re[i++]);
				}
			}
		}

		/// <summary>
		/// Each custom field's lookup table and entity type are fetched at once and also queued in
		/// project.Items, so the later batch requests them again; lookup entries are read from the
		/// published URL.
		/// </summary>
		void ProjectGetCustomFields()
		{
			string get = $"ProjectServer/";
			customFields = new ProjectCustomFields();
			string req = RestRequest(get + "CustomFields", project.Method, "", true);
			customFields.Update(req);
			foreach (ProjectCustomField custF in customFields.Items)
			{
				ProjectGetItem(custF.LookupTable, true);
				ProjectGetItem(custF.EntityType, true);
				ProjectGetItems(custF.LookupTable.Entries, false);
			}
		}

		/// <summary>
		/// Reads the project from project.Endpoint, then queues its summary task for the batch.
		/// </summary>
		void ProjectGetProperties()
		{
			// https://msdn.microsoft.com/en-us/library/dn878706.aspx#bk_ProjProj
			string get = $"ProjectServer/";
			string req = RestRequest(get + project.Endpoint, project.Method, "", true);
			project.Update(req);
			ProjectGetItem(project.ProjectSummaryTask, false);
		}

		/// <summary>
		/// Every item is queued for the batch; sendRequeest additionally fetches it from its
		/// deferred URI right away.
		/// </summary>
		void ProjectGetItem(ClientObject item, bool sendRequeest = false)
		{
			project.Items.Add(item);
			if (sendRequeest)
			{
				var resp = RestRequest(item.__deferred.uri, project.Method, "", true);
				item.Update(resp);
			}
		}

		/// <summary>
		/// A null collection is skipped; otherwise its deferred URI, rewritten to the draft when
		/// useDraft is set, is fetched and parsed.
		/// </summary>
		void ProjectGetItems(ClientCollection items, bool useDraft = false)
		{
			if (items == null)
			{
				return;
			}
			var link = GetDraftURL(items.__deferred.uri, useDraft);
			var resp = RestRequest(link, project.Method, "", true);
			items.Update(resp);
		}

		/// <summary>
		/// Every ")/" gains a Draft segment: ".../Projects('id')/Tasks" becomes
		/// ".../Projects('id')/Draft/Tasks".
		/// </summary>
		string GetDraftURL(string url, bool useDraft = true)
		{
			if (!useDraft) return url;
			return url.Replace(")/", ")/Draft/");
		}

		/// <summary>
		/// Runs only for the online version and only when the draft has something to serialize, as
		/// when isCustom filled it. The CSOM identity must be found before check-out, and any
		/// exception ends the sequence without being reported.
		/// </summary>
		void ProjectUpdatePropertiesCSOM()
		{
			try
			{
				if (Version == Versions.Online)
				{
					if (project.Draft.Skip()) return;
					project.ObjectID = ProjectIdByGuid(project.Id);
					ProjectCheckOut(false);
					ProjectUpdateProperties(false);
					ProjectCheckIn(false);
				}
			}
			catch { }
		}

		/// <summary>
		/// Check-out also creates or aligns project.Draft, which ProjectSetItems needs for its Id.
		/// </summary>
		void ProjectSetDataRest()
		{
			ProjectCheckOut(true);
			ProjectSetItems();
			ProjectCheckIn(true);
		}

		/// <summary>
		/// The CSOM request numbers SetProperty actions from 58 against object path 48, the draft
		/// identity. Ten properties use 58 to 67, so id ends at 68: the Update method is 68, its
		/// ObjectPath 69 and the Query 70.
		/// </summary>
		void ProjectUpdateProperties(bool isRest = true)
		{
			var prj = project.Draft;
			if (isRest)
			{
				RestRequest($"ProjectServer/Projects('{prj.Id}')/Draft", "PATCH", prj.ToString(), false);
			}
			else
			{
				var str = new StringBuilder();
				int id = 58;
				id = PropertiesAdd(str, "CurrencyCode", prj.CurrencyCode, "String", id);
				id = PropertiesAdd(str, "CurrencyDigits", prj.CurrencyDigits, "Enum", id);
				id = PropertiesAdd(str, "CurrencyPosition", (int)prj.CurrencyPosition, "Enum", id);
				id = PropertiesAdd(str, "CurrencySymbol", prj.CurrencySymbol, "String", id);
				id = PropertiesAdd(str, "DaysPerMonth", prj.DaysPerMonth, "Int16", id);
				id = PropertiesAdd(str, "Description", prj.Description, "String", id);
				id = PropertiesAdd(str, "FiscalYearStartMonth", prj.FiscalYearStartMonth, "Int16", id);
				id = PropertiesAdd(str, "MinutesPerDay", prj.MinutesPerDay, "Int32", id);
				id = PropertiesAdd(str, "MinutesPerWeek", prj.MinutesPerWeek, "Int32", id);
				id = PropertiesAdd(str, "WeekStartDay", prj.WeekStartDay, "Int16", id);
				string req = @"<Request AddExpandoFieldTypeSuffix=""true"" SchemaVersion=""15.0.0.0"" LibraryVersion=""16.0.0.0"" ApplicationName="".NET Library"" xmlns=""http://schemas.microsoft.com/sharepoint/clientquery/2009""><Actions>" + str.ToString() + @"<ObjectPath Id=""" + (id + 1).ToString() + @""" ObjectPathId=""" + (id).ToString() + @""" /><Query Id=""" + (id + 2).ToString() + @""" ObjectPathId=""" + (id).ToString() + @"""><Query SelectAllProperties=""true""><Properties /></Query></Query></Actions><ObjectPaths><Identity Id=""48"" Name=""" + project.Draft.ObjectID + @""" /><Method Id=""" + (id).ToString() + @""" ParentId=""48"" Name=""Update"" /></ObjectPaths></Request>";
				string rc = CSOMRequest(req);
			}
		}

		/// <summary>
		/// A null value appends nothing between the Parameter tags, since Escape returns null for
		/// null input.
		/// </summary>
		int PropertiesAdd(StringBuilder param, string name, object value, string type, int id)
		{

			param.Append(@"<SetProperty Id=""");
			param.Append(id);
			param.Append(@""" ObjectPathId=""48"" Name=""");
			param.Append(name);
			param.Append(@"""><Parameter Type=""");
			param.Append(type);
			param.Append(@""">");
			// The value is appended as XML-escaped text.
			param.Append(System.Security.SecurityElement.Escape(value?.ToString()));
			param.Append(@"</Parameter></SetProperty>");
			return id + 1;
		}

		/// <summary>
		/// Created items are placed before updated items in the one batch posted to the draft.
		/// </summary>
		bool ProjectSetItems()
		{
			var items = new List<ClientObject>();
			items.AddRange(project.Draft.ItemsCreate);
			items.AddRange(project.Draft.ItemsUpdate);
			string link = $"ProjectServer/Projects('{project.Draft.Id}')/Draft/";
			bool success = RestRequestPostBatch(items, link);
			return success;
		}

		bool ProjectCreateItems()
		{
			string link = $"ProjectServer/Projects('{project.Draft.Id}')/Draft/";
			bool success = RestRequestPostBatch(project.Draft.ItemsCreate, link);
			return success;
		}

		bool ProjectUpdateItems()
		{
			string link = $"ProjectServer/Projects('{project.Draft.Id}')/Draft/";
			bool success = RestRequestPostBatch(project.Draft.ItemsUpdate, link);
			return success;
		}

		/// <summary>
		/// Create wrappers send the creation information through ProjectCreateItem; update wrappers
		/// go through ProjectUpdateItem, which skips items with nothing to send.
		/// </summary>
		void ProjectCreateTask(ProjectTaskCreationInformation info)
		{
			ProjectCreateItem(info);
		}

		void ProjectUpdateTask(DraftTask info)
		{
			ProjectUpdateItem(info);
		}

		void ProjectCreateLink(ProjectLinkCreationInformation info)
		{
			ProjectCreateItem(info);
		}

		void ProjectCreateResource(ProjectResourceCreationInformation info)
		{
			ProjectCreateItem(info);
		}

		void ProjectUpdateResource(DraftResource info)
		{
			ProjectUpdateItem(info);
		}

		void ProjectCreateAssignment(ProjectAssignmentCreationInformation info)
		{
			ProjectCreateItem(info);
		}

		void ProjectUpdateAssignment(DraftAssignment info)
		{
			ProjectUpdateItem(info);
		}

		/// <summary>
		/// For an API URL the GUID is the 36 characters before the closing "')", for example
		/// ".../Projects('&lt;guid&gt;')". Names ending in ".mpp" are looked up by name with ".mpp"
		/// removed; anything else gives Guid.Empty.
		/// </summary>
		Guid ProjectConvertFileId(string fileId)
		{
			if (fileId.Contains($"/_api/ProjectServer/Projects("))
			{
				return new Guid(fileId.Substring(fileId.Length - 38, 36));
			}
			else if (fileId.EndsWith(".mpp"))
			{
				return ProjectGuidByName(fileId.Replace(".mpp", ""));
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Every project is scanned, so with duplicate names the last match wins; no match gives
		/// Guid.Empty.
		/// </summary>
		Guid ProjectGuidByName(string name)
		{
			Guid gui = Guid.Empty;
			var jsonProjects = GetProjects(true);
			foreach (JObject proj in jsonProjects)
			{
				if ((proj[$"Name"]).ToString() == name)
				{
					gui = new Guid((proj["Id"]).ToString());
				}
			}
			return gui;
		}

		/// <summary>
		/// Stops at the first matching id; no match gives an empty string.
		/// </summary>
		string ProjectNameByGuid(Guid id)
		{
			string name = string.Empty;
			var jsonProjects = GetProjects(true);
			foreach (JObject proj in jsonProjects)
			{
				if ((proj[$"Id"]).ToString() == id.ToString())
				{
					name = (proj["Name"]).ToString();
					break;
				}
			}
			return name;
		}

		/// <summary>
		/// The CSOM Id string is compared from character 6 for 36 characters, so a six-character
		/// prefix must precede the GUID; the match's _ObjectIdentity_ is returned, or "" when none
		/// matches.
		/// </summary>
		string ProjectIdByGuid(Guid guid)
		{
			string res = "";
			var jsonProjects = GetProjects(false);
			foreach (JObject proj in jsonProjects)
			{
				if ((proj[$"Id"]).ToString().Substring(6, 36) == guid.ToString())
				{
					res = (proj["_ObjectIdentity_"]).ToString();
					break;
				}
			}
			return res;
		}

		/// <summary>
		/// The endpoint from the creation response is stored before polling, which returns true
		/// once the new project answers a GET.
		/// </summary>
		bool ProjectCreate()
		{
			string link = $"ProjectServer/Projects/Add";
			string rc = RestRequest(link, "POST", project.Draft.CreationInformation.ToString(), true);
			SetEndpoint(rc);
			return ProjectWaitJob(project.Draft.CreationInformation.Id);
		}

		/// <summary>
		/// The endpoint is the response's metadata URI with this project's API path segment
		/// removed.
		/// </summary>
		void SetEndpoint(string json)
		{
			var jo = JObject.Parse(json);
			var obj = jo["d"] as JObject;
			project.Endpoint = ((string)obj["__metadata"]["uri"]).Replace($"/_api/ProjectServer/Projects('{project.Id}')","");
		}

		void ProjectCreateItem(ClientObject item)
		{
			RestRequest($"ProjectServer/Projects('{project.Draft.Id}')/Draft/{item.Endpoint}", item.Method, item.ToString(), item.IsNew);
		}

		/// <summary>
		/// Objects that serialize to "{}" have no changes and are not sent.
		/// </summary>
		void ProjectUpdateItem(ClientObject  item)
		{
			if (item.ToString() == "{}")
			{
				return;
			}
			RestRequest($"ProjectServer/Projects('{project.Draft.Id}')/Draft/{item.Endpoint}", item.Method, item.ToString(), item.IsNew);
		}

		/// <summary>
		/// Each wait lasts j / 5 + 1 seconds and advances j by the same amount: five 1-second waits
		/// bring j to 5, then 2-second waits to 7, 9 and 11, then 3-second ones. Total delay
		/// reaches about 100 seconds before giving up, and the last status is returned.
		/// </summary>
		bool ProjectWaitJob(Guid guid, bool exists = true, string name = "", string value = "")
		{
			bool res = false;
			int wmax = 100;
			int w = 1;
			for (int j = 0; j < wmax; )
			{
				w = j / 5 + 1;
				j = j + w;
				System.Threading.Tasks.Task.Delay(w * 1000).Wait();
				res = ProjectCheckStatus(guid, exists, name, value);
				if (res) break;
			}
			return res;
		}

		/// <summary>
		/// With a property name, the result is true only when d[name] as text equals value, such as
		/// "IsCheckedOut" and "False"; parse errors give false. Without a name, a non-empty
		/// response gives exists and an empty one gives !exists.
		/// </summary>
		bool ProjectCheckStatus(Guid guid, bool exists = true, string name = "", string value = "")
		{
			bool res = false;
			string req = RestRequest($"ProjectServer/Projects('{guid.ToString()}')", "GET", "", true);
			if (req != string.Empty)
			{
				if (name != string.Empty)
				{
					try
					{
						var result = JObject.Parse(req);
						var guu = result["d"] as JObject;
						string cstate = (guu[name]).ToString();
						if (cstate == value) res = true;
					}
					catch { }
				}
				else res = exists;
			}
			else
			{
				res = !exists;
			}
			return res;
		}

		/// <summary>
		/// project.Draft is created if missing and its Id aligned with the project. The CSOM path
		/// waits 30 seconds when waitPublish is set, then takes the project identity from the last
		/// response element and the draft identity from element 4.
		/// </summary>
		void ProjectCheckOut(bool isRest = true)
		{
			if (project.Draft == null)
			{
				project.Draft = new DraftProject(project.Id, project.Name, project.StartDate);
			}
			project.IsCheckedOut = true;
			project.Draft.Id = project.Id;
			if (isRest)
			{
				RestRequest($"ProjectServer/Projects('{project.Id.ToString()}')/checkOut", "POST", "", true);
			}
			else
			{
				if (waitPublish) System.Threading.Tasks.Task.Delay(30000).Wait();

				string req = @"<Request AddExpandoFieldTypeSuffix=""true"" SchemaVersion=""15.0.0.0"" LibraryVersion=""16.0.0.0"" ApplicationName="".NET Library"" xmlns=""http://schemas.microsoft.com/sharepoint/clientquery/2009""><Actions><ObjectPath Id=""30"" ObjectPathId=""29"" /><ObjectIdentityQuery Id=""31"" ObjectPathId=""29"" /><ObjectIdentityQuery Id=""32"" ObjectPathId=""25"" /></Actions><ObjectPaths><Method Id=""29"" ParentId=""25"" Name=""CheckOut"" /><Identity Id=""25"" Name=""" + project.ObjectID + @""" /></ObjectPaths></Request>";
				string rc = CSOMRequest(req);
				var result = JArray.Parse(rc).Last as JObject;
				var result1 = JArray.Parse(rc)[4] as JObject;
				project.ObjectID = $"{(result["_ObjectIdentity_"]).ToString()}";
				project.Draft.ObjectID = $"{(result1["_ObjectIdentity_"]).ToString()}";
			}
		}

		/// <summary>
		/// IsCheckedOut is cleared before the request, whatever the outcome; both paths check in
		/// with true and then poll until the server reports IsCheckedOut as "False".
		/// </summary>
		void ProjectCheckIn(bool isRest = true)
		{
			project.IsCheckedOut = false;
			if (isRest)
			{
				RestRequest($"ProjectServer/Projects('{project.Id.ToString()}')/Draft/publish(true)", "POST", "", true);
				ProjectWaitJob(project.Id, true, "IsCheckedOut", "False");
			}
			else
			{
				string req = @"<Request AddExpandoFieldTypeSuffix=""true"" SchemaVersion=""15.0.0.0"" LibraryVersion=""16.0.0.0"" ApplicationName="".NET Library"" xmlns=""http://schemas.microsoft.com/sharepoint/clientquery/2009""><Actions><ObjectPath Id=""77"" ObjectPathId=""76"" /><ObjectPath Id=""79"" ObjectPathId=""78"" /><ObjectIdentityQuery Id=""80"" ObjectPathId=""76"" /><Query Id=""81"" ObjectPathId=""78""><Query SelectAllProperties=""true""><Properties /></Query></Query></Actions><ObjectPaths><Property Id=""76"" ParentId=""39"" Name=""Draft"" /><Method Id=""78"" ParentId=""76"" Name=""CheckIn""><Parameters><Parameter Type=""Boolean"">true</Parameter></Parameters></Method><Identity Id=""39"" Name=""" + project.ObjectID + @""" /></ObjectPaths></Request>";
				string rc = CSOMRequest(req);
				ProjectWaitJob(project.Id, true, "IsCheckedOut", "False");
			}
		}

		public abstract partial class ClientCollection
		{
			public abstract void Update(string json);
		}

		/// <summary>
		/// Endpoint is the path appended after the draft URL, and IsNew and IsRead pick the HTTP
		/// verb through Method.
		/// </summary>
		public class ClientObject
		{
			internal string Endpoint;
			internal bool IsNew;
			internal bool IsRead;
			// https://technet.microsoft.com/en-us/library/ee619718.aspx
			// http://social.technet.microsoft.com/wiki/contents/articles/17828.project-server-2013-rest-library-version-for-c.aspx
			internal static JsonSerializerSettings js;
			public Metadata __metadata { get; set; }
			public Deferred __deferred { get; set; }

			/// <summary>
			/// IsRead takes precedence: a read object uses GET even when IsNew is set.
			/// </summary>
			internal string Method
			{
				get
				{
					if (IsRead)
					{
						return "GET";
					}
					if(IsNew)
					{
						return "POST";
					}
					return "PATCH";
				}
			}
			/// <summary>
			/// New objects are wrapped in a parameters member, which ToString uses for creation
			/// requests.
			/// </summary>
			private string getJson(bool isParam)
			{
				string ret = JsonConvert.SerializeObject(this,js);
				if (isParam)
				{
					ret = @"{'parameters':" + ret + @"}";
				}
				return ret;
			}
			public void InitFromJson(string json)
			{
				JsonConvert.PopulateObject(json, this,js);
			}
			/// <summary>
			/// The response's "d" member populates this object; empty input or a parse failure
			/// leaves the exception unreported.
			/// </summary>
			public void Update(string json)
			{
				if (json != string.Empty)
				{
					try
					{
						var jp = JObject.Parse(json);
						var vd = jp["d"];
						InitFromJson((vd).ToString());
					}
					catch { }
				}
			}
			/// <summary>
			/// True when every member is null or default, so the serializer emits "{}".
			/// </summary>
			public bool Skip()
			{
				return getJson(false) == "{}";
			}

			public override string ToString()
			{
				return getJson(IsNew);
			}
			public class TimespanConverter : JsonConverter
			{
				public override bool CanConvert(Type objectType)
				{
					return objectType == typeof(TimeSpan);
				}

				public override bool CanRead
				{
					get { return true; }
				}

				public override bool CanWrite
				{
					get { return true; }
				}

				/// <summary>
				/// Values are ISO 8601 durations such as "PT8H", parsed by XmlConvert; a null token
				/// yields null.
				/// </summary>
				public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
				{
					if (objectType != typeof(TimeSpan))
						throw new ArgumentException();

					var value = reader.Value as string;

					if (value == null)
						return null;

					return XmlConvert.ToTimeSpan(value);
				}

				/// <summary>
				/// MinValue, produced by GetSpan for zero spans, is written as "PT0S".
				/// </summary>
				public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
				{
					var ts = (TimeSpan)value;
					if (ts == TimeSpan.MinValue)
					{
						ts = TimeSpan.Zero;
					}

					writer.WriteValue(XmlConvert.ToString(ts));
				}
			}

			/// <summary>
			/// Ignoring default and null members keeps requests limited to set fields and makes the
			/// "{}" checks work; unknown response members are ignored when populating.
			/// </summary>
			static ClientObject()
			{
				js = new JsonSerializerSettings();
				js.DefaultValueHandling = DefaultValueHandling.Ignore;
				js.NullValueHandling = NullValueHandling.Ignore;
				js.MissingMemberHandling = MissingMemberHandling.Ignore;
				js.Converters.Add(new TimespanConverter());

			}
		}
	}

}
