/*
 * Fills a Key/Value list view with a PBX connection's data, split into the four designer groups in
 * order. Each dictionary goes to the group at groupIndex, which is advanced between sections, so
 * the call order must match the group order. The geographic redundancy group is filled only when
 * the connected system reports redundancy; otherwise it is removed. Column widths are then fitted
 * to content.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace XMAT_Test
{
    public partial class PbxInformationForm : Form
    {
        public PbxInformationForm(PbxCommunicator.PBXConnection pbxConnection)
        {
            {
                this.InitializeComponent();

                // 0 = PBX, 1 = Common Values, 2 = Processor System Mounts, 3 = Geographic
                // Redundancy Information.
                int groupIndex = 0;

                // Each key becomes the item text and its value the second column.
                pbxConnection.GetPbxPropertiesDictionary().ToList().ForEach((kvp) =>
                {
                    listView.Items.Add(new ListViewItem
                    {
                        Group = this.listView.Groups[groupIndex],
                        Text = kvp.Key,
                        SubItems = { kvp.Value }
                    });
                });

                // The lambdas run at once inside ForEach, so each one reads groupIndex as it is at
                // that moment.
                groupIndex++;
                pbxConnection.GetPbxCommonAttributeLimitationDictionary().ToList().ForEach((kvp) =>
                {
                    listView.Items.Add(new ListViewItem
                    {
                        Group = this.listView.Groups[groupIndex],
                        Text = kvp.Key,
                        SubItems = { kvp.Value }
                    });
                });

                groupIndex++;
                pbxConnection.GetProcessorSystemMountsDictionary().ToList().ForEach((kvp) =>
                {
                    listView.Items.Add(new ListViewItem
                    {
                        Group = this.listView.Groups[groupIndex],
                        Text = kvp.Key,
                        SubItems = { kvp.Value }
                    });
                });

                if (pbxConnection.ConnectedPbxInformation.SysData.IsGeographicRedundancy)
                {
                    groupIndex++;
                    pbxConnection.GetGeograInfoDictionary().ToList().ForEach((kvp) =>
                    {
                        listView.Items.Add(new ListViewItem
                        {
                            Group = this.listView.Groups[groupIndex],
                            Text = kvp.Key,
                            SubItems = { kvp.Value }
                        });
                    });
                }
                else
                {
                    // Looked up by the group's Name, so its empty header is not shown.
                    this.listView.Groups.Remove(this.listView.Groups["listViewGroupGeograInfo"]);
                }
            }

            // Runs after all items are added, so the widths fit every row.
            this.listView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
        }
    }
}
