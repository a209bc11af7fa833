namespace GameEditorPlugin.Properties {
    
    
    /// <summary>
    ///   一個強類型的資源類別，用於查詢當地語系化的字串等等。
    /// </summary>
    // 這個類別是自動利用 StronglyTypedResourceBuilder
    // 類別透過類似 ResGen 或 Visual Studio 的工具
    // 來產生。  
    // 若要加入或移除成員，請編輯您的 .ResX 檔，然後
    // 重新執行 ResGen，以產生新的 .cs 檔，或重建您的 VS 專案。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   傳回這個類別使用的快取 ResourceManager 執行個體。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GameEditorPlugin.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   使用這個強類型資源類別，覆寫目前執行緒的 CurrentUICulture 屬性，對所有
        ///   資源查閱執行綁定。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap _lock {
            get {
                object obj = ResourceManager.GetObject("lock", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap close12 {
            get {
                object obj = ResourceManager.GetObject("close12", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_action {
            get {
                object obj = ResourceManager.GetObject("icon_action", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_affect {
            get {
                object obj = ResourceManager.GetObject("icon_affect", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_camera {
            get {
                object obj = ResourceManager.GetObject("icon_camera", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_condition {
            get {
                object obj = ResourceManager.GetObject("icon_condition", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_cpj {
            get {
                object obj = ResourceManager.GetObject("icon_cpj", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_cpj_48 {
            get {
                object obj = ResourceManager.GetObject("icon_cpj_48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_edit {
            get {
                object obj = ResourceManager.GetObject("icon_edit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_edit_48 {
            get {
                object obj = ResourceManager.GetObject("icon_edit_48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_error {
            get {
                object obj = ResourceManager.GetObject("icon_error", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_event {
            get {
                object obj = ResourceManager.GetObject("icon_event", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_grid {
            get {
                object obj = ResourceManager.GetObject("icon_grid", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_hd {
            get {
                object obj = ResourceManager.GetObject("icon_hd", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_layer {
            get {
                object obj = ResourceManager.GetObject("icon_layer", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_quest {
            get {
                object obj = ResourceManager.GetObject("icon_quest", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_quest_condition {
            get {
                object obj = ResourceManager.GetObject("icon_quest_condition", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_quest_event {
            get {
                object obj = ResourceManager.GetObject("icon_quest_event", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_quest_group {
            get {
                object obj = ResourceManager.GetObject("icon_quest_group", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_quest_result {
            get {
                object obj = ResourceManager.GetObject("icon_quest_result", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_refresh {
            get {
                object obj = ResourceManager.GetObject("icon_refresh", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_res {
            get {
                object obj = ResourceManager.GetObject("icon_res", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 System.Drawing.Bitmap 類型的已當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_res_1 {
            get {
                object obj = ResourceManager.GetObject("icon_res_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 System.Drawing.Bitmap 類型的已當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_res_2 {
            get {
                object obj = ResourceManager.GetObject("icon_res_2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 System.Drawing.Bitmap 類型的已當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_res_3 {
            get {
                object obj = ResourceManager.GetObject("icon_res_3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 System.Drawing.Bitmap 類型的已當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_res_4 {
            get {
                object obj = ResourceManager.GetObject("icon_res_4", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 System.Drawing.Bitmap 類型的已當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_res_5 {
            get {
                object obj = ResourceManager.GetObject("icon_res_5", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 System.Drawing.Bitmap 類型的已當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_res_6 {
            get {
                object obj = ResourceManager.GetObject("icon_res_6", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 System.Drawing.Bitmap 類型的已當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_res_7 {
            get {
                object obj = ResourceManager.GetObject("icon_res_7", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 System.Drawing.Bitmap 類型的已當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_res_8 {
            get {
                object obj = ResourceManager.GetObject("icon_res_8", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 System.Drawing.Bitmap 類型的已當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_res_9 {
            get {
                object obj = ResourceManager.GetObject("icon_res_9", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_run {
            get {
                object obj = ResourceManager.GetObject("icon_run", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_scene {
            get {
                object obj = ResourceManager.GetObject("icon_scene", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_scene_graph {
            get {
                object obj = ResourceManager.GetObject("icon_scene_graph", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_talk {
            get {
                object obj = ResourceManager.GetObject("icon_talk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_trigger {
            get {
                object obj = ResourceManager.GetObject("icon_trigger", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_var {
            get {
                object obj = ResourceManager.GetObject("icon_var", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icons_bar {
            get {
                object obj = ResourceManager.GetObject("icons_bar", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icons_tool_bar1 {
            get {
                object obj = ResourceManager.GetObject("icons_tool_bar1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icons_tool_bar2 {
            get {
                object obj = ResourceManager.GetObject("icons_tool_bar2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap icons_tool_bar3 {
            get {
                object obj = ResourceManager.GetObject("icons_tool_bar3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap img_item_info {
            get {
                object obj = ResourceManager.GetObject("img_item_info", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap img_job_trainer {
            get {
                object obj = ResourceManager.GetObject("img_job_trainer", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap img_mail {
            get {
                object obj = ResourceManager.GetObject("img_mail", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap img_npc_bank {
            get {
                object obj = ResourceManager.GetObject("img_npc_bank", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap img_quest_info {
            get {
                object obj = ResourceManager.GetObject("img_quest_info", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap img_quest_info2 {
            get {
                object obj = ResourceManager.GetObject("img_quest_info2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap img_script {
            get {
                object obj = ResourceManager.GetObject("img_script", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap img_sell_item {
            get {
                object obj = ResourceManager.GetObject("img_sell_item", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap img_skill_trainer {
            get {
                object obj = ResourceManager.GetObject("img_skill_trainer", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap img_talk {
            get {
                object obj = ResourceManager.GetObject("img_talk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap img_transport {
            get {
                object obj = ResourceManager.GetObject("img_transport", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (Bitmap) 的 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap light64 {
            get {
                object obj = ResourceManager.GetObject("light64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
