/*
 * Fills a menu node with command entries for one menu, limited by an execute-type filter
 * condition. Commands are picked by menu id and used app, then sorted by name. For non-managers,
 * permission bytes and a command bitmap decide which commands appear. Each command then needs
 * matching detail data, or it is left out.
 */
using MenuNodeLib;
using PbxCommunicator.DataController;

namespace XMAT
{
	public class MenuControllerFilterExecuteType : MenuController
	{
		readonly FilterConditionContainsExecuteType FilterConditionContainsExecuteType;
		public MenuControllerFilterExecuteType(MenuDataController menuDataController, FilterConditionContainsExecuteType filterCondition) : base(menuDataController, filterCondition)
		{
			FilterConditionContainsExecuteType = filterCondition;
		}
		public MenuControllerFilterExecuteType(MenuDataController menuDataController, MenuDataController prereleaseMenuDataController, FilterConditionContainsExecuteType filterCondition) : base(menuDataController, prereleaseMenuDataController, filterCondition)
		{
			FilterConditionContainsExecuteType = filterCondition;
		}
		protected override void AppendCommandNode(string menuId, MenuNode menuNode)
		{
			CommandDataList commandDatas = MenuDataController.AllCommandDatas.Filter(menuId, FilterConditionContainsExecuteType.UsedApp);
			commandDatas.SortByName();
			foreach (CommandData commandData in commandDatas)
			{
				// Managers skip both permission checks. For others, permission 0 is always hidden,
				// and permission 1 is shown only if the bitmap allows the id.
				if (!FilterConditionContainsExecuteType.IsManager)
				{
					if (commandData.Permission.Equals((byte)0))
					{
						continue;
					}
					if (commandData.Permission.Equals((byte)1) && !FilterConditionContainsExecuteType.CommandBitmap.IsExecutableCommand(commandData.Id))
					{
						continue;
					}
				}
				// Detail data is looked up by PBX type, format id and execute types. When there is
				// no match, the command gets no node.
				DetailData detailData = MenuDataController.AllDetailDatas.Find(commandData.Id, FilterConditionContainsExecuteType.UsedPbxType, FilterConditionContainsExecuteType.FormatId, FilterConditionContainsExecuteType.ExecuteTypes);
				if (detailData != null)
				{
					// Divided detail data gets ExecuteType.None instead of its own execute type.
					MenuNodeTag tag = new MenuNodeTag(NodeType.Command, detailData.Divided ? ExecuteType.None : (ExecuteType)detailData.ExecuteType, detailData.Folder, string.Empty);
					string setting = commandData.Content;
					if (!string.IsNullOrEmpty(detailData.ChangeContent))
					{
						setting = detailData.ChangeContent;
					}
					// The label shows the name and the setting: a command named A with content x
					// and no change content reads "A : x".
					MenuNode node = new MenuNode(tag, string.Format("{0} : {1}", commandData.Name, setting), commandData.Name);

					menuNode.Nodes.Add(node);
				}
			}
		}
	}
}
