/*
 * Splits a path with the configured FileNamePattern into six segments and stores each as a
 * start/length pair in _pathPositionLengths. Each PathType value is twice its segment index, so
 * (int)type addresses the start slot and the next slot holds the length; FullPath (-1) stands for
 * the whole string. Setting a segment splices the new text into the full path and matches the
 * result again. Every change therefore passes the same regex, and a path that doesn't match is
 * rejected.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Settings = Belvevik.LogViewer.Properties.Settings;

namespace Belvevik.LogViewer.Model
{
	public class LogPath
	{
		public enum PathType
		{
			FullPath = -1,
			Path = 0 * 2,
			Name = 1 * 2,
			Extra = 2 * 2,
			Date = 3 * 2,
			Time = 4 * 2,
			Extension = 5 * 2,
		}

		/// <summary>
		/// Regex group names, in the same order as the PathType segments.
		/// </summary>
		private static readonly string[] GroupNames = {"P", "F", "X", "D", "T", "E"};

		private string _path = null;
		private readonly int[] _pathPositionLengths = new int[GroupNames.Length * 2];
		private static readonly Regex FileNamePattern = new Regex(Settings.Default.FileNamePattern, RegexOptions.Compiled | RegexOptions.IgnoreCase);
		public const char Separator = '\\';

		public LogPath(string path)
		{
			SetPathValue(PathType.FullPath, path);
		}

		public string FullPath
		{
			get { return _path; }
			set { SetPathValue(PathType.FullPath, value); }
		}

		public string NameExt
		{
			get { return FullPath.Substring(_pathPositionLengths[(int)PathType.Name]); }
		}

		public string FullName
		{
			get { return FullPath.Substring(0, _pathPositionLengths[(int)PathType.Name] + _pathPositionLengths[(int)PathType.Name + 1]); }
		}

		public string Path
		{
			get { return FullPath.Substring(_pathPositionLengths[(int)PathType.Path], _pathPositionLengths[(int)PathType.Path + 1]); }
		}

		public string Name
		{
			get { return FullPath.Substring(_pathPositionLengths[(int)PathType.Name], _pathPositionLengths[(int)PathType.Name + 1]); }
		}

		public string Extra
		{
			get { return FullPath.Substring(_pathPositionLengths[(int)PathType.Extra], _pathPositionLengths[(int)PathType.Extra + 1]); }
		}

		public string Date
		{
			get { return FullPath.Substring(_pathPositionLengths[(int)PathType.Date], _pathPositionLengths[(int)PathType.Date + 1]); }
		}

		public string Time
		{
			get { return FullPath.Substring(_pathPositionLengths[(int)PathType.Time], _pathPositionLengths[(int)PathType.Time + 1]); }
		}

		public string Extension
		{
			get { return FullPath.Substring(_pathPositionLengths[(int)PathType.Extension], _pathPositionLengths[(int)PathType.Extension + 1]); }
		}

		public bool ExistValue(PathType pathType)
		{
			return pathType == PathType.FullPath ? !string.IsNullOrEmpty(_path) : _pathPositionLengths[1 + (int) pathType] > 0;
		}

		public bool SetPathValue(PathType type, string value)
		{
			var result = false;
			var position = (int) type;
			if (position >= 0 && position < _pathPositionLengths.Length)
				result = _updatePath(position, value);
			else if (value != null && (value = value.Trim()).Length > 0 && value != _path)
				result = _updatePath(value);

			return result;
		}

		/// <summary>
		/// The value is trimmed; null, empty or unchanged values leave the path as it is and return
		/// false.
		/// </summary>
		private bool _updatePath(int indexPosition, string value)
		{
			if (value == null)
				return false;

			value = value.Trim();

			var lastValue = _path.Substring(_pathPositionLengths[indexPosition], _pathPositionLengths[indexPosition + 1]);

			if (value.Length <= 0 || value == lastValue)
				return false;

			// For example, with a segment at start 8 and length 4 in a 16-character path, this
			// keeps characters 0–7, then appends the new value and characters 12–15.
			var path = new StringBuilder(_path, 0, _pathPositionLengths[indexPosition], _path.Length + value.Length - _pathPositionLengths[indexPosition + 1]);
			var pos = _pathPositionLengths[indexPosition] + _pathPositionLengths[indexPosition + 1];

			path.Append(value).Append(_path, pos, _path.Length - pos);

			return _updatePath(path.ToString());
		}

		private bool _updatePath(string value)
		{
			var match = FileNamePattern.Match(value);
			// On a failed match the stored path and positions stay as they were.
			if (!match.Success)
				return false;

			_path = value;

			for (var index = 0; index < GroupNames.Length; index++)
			{
				var position = 0;
				var length = 0;

				var group = match.Groups[GroupNames[index]];
				if (group != null && group.Success)
				{
					position = group.Index;
					length = group.Length;
					// A trailing backslash is left out of the length, so a path group "C:\logs\"
					// is stored as "C:\logs".
					if (length > 0 && _path[position + length - 1] == Separator)
						--length;
				}

				// Groups that did not match are stored as start 0, length 0, which ExistValue
				// reports as absent.
				_pathPositionLengths[index * 2] = position;
				_pathPositionLengths[index * 2 + 1] = length;
			}

			return true;
		}

		public override string ToString()
		{
			return _path;
		}

		/// <summary>
		/// With root "C:\logs" or "C:\logs\", "C:\logs\a\b.log" gives "a\b.log", and a path equal
		/// to root gives an empty string. "C:\logsX\b.log" is returned whole, as is any path when
		/// root is null or empty.
		/// </summary>
		public string SubPath(string root)
		{
			if (string.IsNullOrEmpty(root) || !_path.StartsWith(root))
				return _path;
			if (_path.Length == root.Length)
				return string.Empty;
			if (root[root.Length - 1] == Separator)
				return _path.Substring(root.Length);
			return _path.Length > root.Length && _path[root.Length] == Separator ? _path.Substring(root.Length + 1) : _path;
		}
	}
}
