/*
 * Describes one queued command: the action to take and the payload it works on, namely a list of
 * channel data plus one slave light and one master light.
 */
using GrowLight_SW_Multi.Lights.Light_Data;
using System.Collections.Generic;

namespace GrowLight_SW_Multi.Controls.Query
{
    public class Query_StructControl_Command
    {
        /// <summary>
        /// The commands form three runs: single-light mode, write, read and mode-setting commands;
        /// group-master and graph-building commands; and selection events for a slave, a master or
        /// a master group.
        /// </summary>
        public enum Commands
        {
            COMMAND_AUTOMATIC_SELECTED,
            COMMAND_MANUAL_SELECTED,
            COMMAND_MANUAL_OFF_SELECTED,
            COMMAND_WRITE_ON,
            COMMAND_WRITE_BTN_ON,
            COMMAND_WRITE_BTN_OFF,
            COMMAND_READ,
            COMMAND_READ_LOCAL,
            COMMAND_TO_GUI,
            COMMAND_SET_MODE_AUT_ALL,
            COMMAND_SET_MODE_MAN_ALL,
            COMMAND_SET_MODE_AUT,
            COMMAND_SET_MODE_MAN,
            COMMAND_READ_TEMPERATURE,
            COMMAND_READ_TIME,
            COMMAND_NO_ACTION,

            COMMAND_GROUP_MASTER_AUTOMATIC_SELECTED,
            COMMAND_GROUP_MASTER_MANUAL_SELECTED,
            COMMAND_GROUP_MASTER_MANUAL_SELECTED_OFF,
            COMMAND_GROUP_MASTER_WRITE_ON,
            COMMAND_MAKE_SPECTRUM_GRAPH,
            COMMAND_MAKE_OFFSET_GRAPH,



            COMMAND_EVENT_SLAVE_SELECTED,
            COMMAND_EVENT_MASTER_SELECTED,
            COMMAND_EVENT_MASTER_GROUP_SELECTED
    }

    /// <summary>
    /// Defaults to COMMAND_NO_ACTION with fresh, empty payload objects, so a newly created command
    /// has no null members to check before use.
    /// </summary>
    public Commands Command { get; set; } = Commands.COMMAND_NO_ACTION;
        public List<Channel_Data> Data { get; set; } = new List<Channel_Data>();
        public SlaveLight SlaveData { get; set; } = new SlaveLight();
        public MasterLight MasterData { get; set; } = new MasterLight();


        public Query_StructControl_Command()
        {
            
        }
    }
}
