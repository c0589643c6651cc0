/*
 * Shows an EcsState as an expandable, read-only group in a property grid. Five byte properties
 * read the state's Esc fields, and ToString joins the same five values with semicolons for the
 * collapsed row, e.g. "1; 0; 0; 0; 1".
 */
using System.ComponentModel;
using SafetyLog.Model.SystemStatus;

namespace Belvevik.LogViewer.View.Property
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class EcsStatePropertyView
	{
		public EcsStatePropertyView(EcsState state)
		{
			_state = state;
		}

		private readonly EcsState _state;

		public byte State => _state.EscState;
		public byte ErrMaster => _state.EscErrMaster;
		public byte ErrWdg => _state.EscErrWdg;
		public byte ErrHw => _state.EscErrHw;
		public byte CfgOk => _state.EscCfgOk;

		public override string ToString()
		{
			return $"{_state.EscState}; {_state.EscErrMaster}; {_state.EscErrWdg}; {_state.EscErrHw}; {_state.EscCfgOk}";
		}
	}
}
