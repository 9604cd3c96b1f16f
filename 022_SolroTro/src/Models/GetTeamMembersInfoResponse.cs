/*
 * Holds a team's divisions and members, with both arrays starting empty rather than null. The
 * member record can copy itself, compare itself field by field and give its role as display text.
 */
using System;
using System.Linq;

namespace SolroTro.Models
{
	public class GetTeamMembersInfoResponse
	{
		public enum Roles
		{
			ReadOnly,
			Editor
		}

		public enum ScheduleTypes
		{
			FullTime,
			PartTime,
			Custom
		}

		public class DivisionInfoShort
		{

			public DivisionInfoShort() { }

			/// <summary>
			/// Copies only Id, FolderId and Name from the fuller division record.
			/// </summary>
			public DivisionInfoShort(DivisionInformation divInfo)
			{
				Id = divInfo.Id;
				FolderId = divInfo.FolderId;
				Name = divInfo.Name;
			}


			public int Id { get; set; }

			public string FolderId { get; set; }

			public string Name { get; set; }
		}

		public class TeamMemberInfo
		{
			public TeamMemberInfo()
			{
			}

			/// <summary>
			/// Copies tm but leaves out Password, and gives Divisions a fresh array so later edits
			/// to one copy's array do not show in the other; a null Divisions on tm makes ToArray
			/// throw ArgumentNullException.
			/// </summary>
			public TeamMemberInfo(TeamMemberInfo tm)
			{
				Name = tm.Name;
				Email = tm.Email;
				Role = tm.Role;
				IsTeamOwner = tm.IsTeamOwner;
				IsAdmin = tm.IsAdmin;
				Divisions = tm.Divisions.ToArray();
				ScheduleType = tm.ScheduleType;
				HoursSun = tm.HoursSun;
				HoursMon = tm.HoursMon;
				HoursTue = tm.HoursTue;
				HoursWed = tm.HoursWed;
				HoursThu = tm.HoursThu;
				HoursFri = tm.HoursFri;
				HoursSat = tm.HoursSat;
			}

			public string GetRole()
			{
				// Any Role other than Editor, including a number outside the enum, yields Read
				// Only.
				if (Role == Roles.Editor)
					return "Editor";
				else return "Read Only";
			}

			/// <summary>
			/// Compares every field except IsTeamOwner and Password. Divisions must be the same
			/// array or hold the same ids in the same order, so {1,2} against {2,1} is false, and
			/// null against an empty array is also false.
			/// </summary>
			public bool SameValues(TeamMemberInfo info)
			{
				return Email == info.Email &&
					Name == info.Name &&
					Role == info.Role &&
					IsAdmin == info.IsAdmin &&
					(Divisions == info.Divisions || (Divisions != null && info.Divisions != null && Divisions.SequenceEqual(info.Divisions))) &&
					ScheduleType == info.ScheduleType &&
					HoursSun == info.HoursSun &&
					HoursMon == info.HoursMon &&
					HoursTue == info.HoursTue &&
					HoursWed == info.HoursWed &&
					HoursThu == info.HoursThu &&
					HoursFri == info.HoursFri &&
					HoursSat == info.HoursSat;
			}

			public TeamMemberInfo Clone() => new TeamMemberInfo(this);

			public string Name { get; set; } = "";

			public string Email { get; set; } = "";

			public string Password { get; set; }

			public Roles Role { get; set; }

			public bool IsTeamOwner { get; set; }

			public bool IsAdmin { get; set; }

			public int[] Divisions { get; set; } = new int[] { };

			public ScheduleTypes ScheduleType { get; set; }

			/// <summary>
			/// The defaults give a 40-hour week: 8 hours Monday to Friday and none on Saturday or
			/// Sunday.
			/// </summary>
			public int HoursSun { get; set; }

			public int HoursMon { get; set; } = 8;

			public int HoursTue { get; set; } = 8;

			public int HoursWed { get; set; } = 8;

			public int HoursThu { get; set; } = 8;

			public int HoursFri { get; set; } = 8;

			public int HoursSat { get; set; }
		}

		public DivisionInfoShort[] Divisions { get; set; } = new DivisionInfoShort[] { };

		public TeamMemberInfo[] Members { get; set; } = new TeamMemberInfo[] { };
	}
}
