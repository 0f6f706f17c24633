/*
 * Holds serializable records for a team and for a team member. Each is a set of fields marked for
 * Unity serialization, exposed through plain get/set properties that do no checking. Two team
 * properties derive values from the stored badge number by calling TeamsController. Members sort
 * by level, highest first.
 */
using UnityEngine;
using System;

namespace Teams {

	[Serializable]
	public class TeamItem {

		[SerializeField]
		protected int    id;
		[SerializeField]
		protected string name;
		[SerializeField]
		protected int    createrId;
		[SerializeField]
		protected string description;
		[SerializeField]
		protected int minLevel;
		[SerializeField]
		protected int rating;
		[SerializeField]
		protected int membersCount;

		[SerializeField]
		protected TeamType type;

		/// <summary>
		/// A single stored badge number, which BadgeIcon and BadgeBack both read, so setting Badge
		/// changes both derived values.
		/// </summary>
		[SerializeField]
		protected int badge;

		[SerializeField]
		protected string language;

		/// <summary>
		/// Leaves every field at its default (zero, null or the first TeamType value) until the
		/// properties or deserialization fill it.
		/// </summary>
		public TeamItem() {
			
		}

		public int Id {
			get { return id; }
			set { id = value; }
		}

		public string Name {
			get { return name; }
			set { name = value; }
		}

		public int TeamCreaterId {
			get { return createrId; }
			set { createrId = value; }
		}

		public string Description {
			get { return description; }
			set { description = value; }
		}

		public int MinLevel {
			get { return minLevel; }
			set { minLevel = value; }
		}

		public int Rating {
			get { return rating; }
			set { rating = value; }
		}

		public int MembersCount {
			get { return membersCount; }
			set { membersCount = value; }
		}

		public TeamType Type {
			get { return type; }
			set { type = value; }
		}

		public int Badge {
			get { return badge; }
			set { badge = value; }
		}

		/// <summary>
		/// Read-only and without a backing field, so it is not serialized and is recomputed from
		/// badge on every read.
		/// </summary>
		public int BadgeIcon {
			get { return TeamsController.getBadgeIcon(badge); }
		}

		public int BadgeBack {
			get { return TeamsController.getBadgeBack(badge); }
		}

		public string Language {
			get { return language; }
			set { language = value; }
		}
	}

	[Serializable]
	public class TeamMemberItem: IComparable<TeamMemberItem>
	{
		[SerializeField]
		private int id;

		[SerializeField]
		private string name;

		[SerializeField]
		private string fb;

		[SerializeField]
		public int aid;

		[SerializeField]
		private int level;

		[SerializeField]
		private int teamHelps;

		[SerializeField]
		private string teamStatus;

		[SerializeField]
		private bool online;

		[SerializeField]
		private long lastOnline;

		public TeamMemberItem()
		{
		}

		public int Id {
			get { return id; }
			set { id = value; }
		}

		public string Name {
			get { return name; }
			set { name = value; }
		}

		public string Fb {
			get { return fb; }
			set { fb = value; }
		}

		public int Aid {
			get { return aid; }
			set { aid = value; }
		}

		public int Level {
			get { return level; }
			set { level = value; }
		}

		public int TeamHelps {
			get { return teamHelps; }
			set { teamHelps = value; }
		}

		public string TeamStatus {
			get { return  teamStatus; }
			set { teamStatus = value; }
		}

		public bool Online {
			get { return online; }
			set { online = value; }
		}

		public long LastOnline {
			get { return lastOnline; }
			set { lastOnline = value; }
		}

		/// <summary>
		/// Orders by level descending with no tie-break on other fields: level 7 against 3 returns
		/// -1 so 7 sorts first, 3 against 7 returns 1, and equal levels return 0.
		/// </summary>
		public int CompareTo(TeamMemberItem other)
		{
			if (level == other.level) return 0;
			return level < other.level ? 1 : -1;
		}
	}
}
