// Stand-in for the maker's library HYView: checks that the active view can take the command's instances.
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace HYView
{
    public enum CmdViewType { EleRoOpBind }

    public static class SwitchView
    {
        /// <summary>
        /// 活动视图为平面或三维视图时可用
        /// </summary>
        public static Result SetUsableView(CmdViewType viewType, ExternalCommandData cmdData)
        {
            View view = cmdData.Application.ActiveUIDocument.ActiveView;
            if (view is ViewPlan || view is View3D)
            {
                return Result.Succeeded;
            }
            return Result.Failed;
        }
    }
}
