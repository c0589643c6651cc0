/*
 * Holds two property-grid views for the query tree. NodeQueriesPropertyView exposes only the
 * editable name of a NodeQueries collection. NodeQueryPropertyView adds the query's read-only
 * found-file, event and book counts and its date range, with DateConverter formatting the dates.
 */
using Belvevik.LogViewer.Attribute;
using Belvevik.LogViewer.View.Node;
using System;
using System.ComponentModel;
using Belvevik.LogViewer.Converter;

namespace Belvevik.LogViewer.View.Property
{
	public class NodeQueriesPropertyView
	{
		/// <summary>
		/// The query-collection node whose Queries name is edited.
		/// </summary>
		private readonly NodeQueries _owner;

		internal NodeQueriesPropertyView(NodeQueries owner)
		{
			_owner = owner;
		}

		[LocalizedDisplayName("LP_Name")]
		public string Name 
		{
			get => _owner.Queries.Name;
			set => _owner.Queries.Name = value;
		}
	}

	public class NodeQueryPropertyView
	{
		/// <summary>
		/// The query node whose Query every property reads.
		/// </summary>
		private readonly NodeQuery _owner;

		internal NodeQueryPropertyView(NodeQuery query)
		{
			_owner = query;
		}

		[LocalizedDisplayName("LP_Name")]
		public string Name 
		{
			get => _owner.Query.Name;
			set => _owner.Query.Name = value;
		}

		[LocalizedDisplayName("LP_AllFiles")]
		public int AllFiles => _owner.Query.FoundFilesCount;

		[LocalizedDisplayName("LP_AllEvents")]
		public int AllEvents => _owner.Query.FoundEventsCount;

		[LocalizedDisplayName("LP_AllBooks")]
		public int AllBooks => _owner.Query.FoundBooksCount;

		[LocalizedDisplayName("LP_MinDate")]
		[TypeConverter(typeof(DateConverter))]
		public DateTime MinimumDate => _owner.Query.MinDate;

		[LocalizedDisplayName("LP_MaxDate")]
		[TypeConverter(typeof(DateConverter))]
		public DateTime MaximumDate => _owner.Query.MaxDate;
	}

}
