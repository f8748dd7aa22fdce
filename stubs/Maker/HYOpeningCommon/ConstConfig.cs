// Stand-in for the maker's library HYOpeningCommon: fixed names and texts (HYOpeningCommon.ConstConfig).
namespace HYOpeningCommon.ConstConfig
{
    /// <summary>常量配置</summary>
    public static class ConstConfig
    {
        /// <summary>创建洞口时要隐藏的警告所含文字</summary>
        public static readonly string Gender = "不剪切任何图元";
        public static readonly string Mark17 = "框选或按标高选择请在平面视图中进行！";
        public static readonly string Caption = "孔洞设计";
        public static readonly string PipeRuleDataFile = "PipeRuleData.xml";
        public static readonly string CasingRuleDataFile = "CasingRuleData.xml";
        public static readonly string CreateOpeningTransaction = "创建洞口";
        /// <summary>临时三维视图的名称</summary>
        public static readonly string CurrentModelTag = "孔洞三维视图";
        public static readonly string ProGeneratePreDataText = "正在生成预览数据...";
        public static readonly string ProFormText = "正在创建洞口...";
        public static readonly string OpeningCreateDateFormat = "yyyy-MM-dd HH:mm:ss";
        public static readonly string AddSchemaTransaction = "添加洞口参数";
        /// <summary>洞口族的三个尺寸参数：宽度、高度、直径</summary>
        public static readonly string ParameterValue1 = "洞口宽度";
        public static readonly string ParameterValue2 = "洞口高度";
        public static readonly string ParameterValue3 = "洞口直径";
    }
}
