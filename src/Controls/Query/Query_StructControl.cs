/*
 * Holds a control queue: a state saying whether to read or write between the GUI and the output,
 * plus an ordered list of commands; ControlQuery has no members.
 */
using System.Collections.Generic;

namespace GrowLight_SW_Multi.Controls.Query
{
    public class ControlQuery
    {
        public ControlQuery()
        {

        }

    }
   

    public class Query_StructControl
    {
        private object ControlLock = new object();

        public enum States
        {
            Read_GUI,Read_OUTPUT,Write_GUI, Write_OUTPUT,No_Action
        }

        /// <summary>
        /// Starts as No_Action, so a new instance requests neither reading nor writing.
        /// </summary>
        public States State { get; set; } = States.No_Action;
        public List<Query_StructControl_Command> Query { get; set; } = new List<Query_StructControl_Command>();

        public Query_StructControl()
        {
            
        }
    }
}
