namespace PbxCommunicator.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されるキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PbxCommunicator.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースに対し、
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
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
        ///   すべて異常コードなしの異常終了しました。で終了しました。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string Abend {
            get {
                return ResourceManager.GetString("Abend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   System is down. に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string AliasSystemErrWord {
            get {
                return ResourceManager.GetString("AliasSystemErrWord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   属性値のxml名が一致しません。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string AttributeNameNotMatch {
            get {
                return ResourceManager.GetString("AttributeNameNotMatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   コマンド送信に成功しましたが、サーバからレスポンスがありませんでした。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string CommandTransmissionWaitingTimeout {
            get {
                return ResourceManager.GetString("CommandTransmissionWaitingTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   WndMenuパスワード に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string EncryptKeyword {
            get {
                return ResourceManager.GetString("EncryptKeyword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   最初の文字が空白です。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string ErrorAllSpace {
            get {
                return ResourceManager.GetString("ErrorAllSpace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   一致しません。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string ErrorDisagreement {
            get {
                return ResourceManager.GetString("ErrorDisagreement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   最初の文字が空白です。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string ErrorFirstSpace {
            get {
                return ResourceManager.GetString("ErrorFirstSpace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   形式が違います。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string ErrorFormatInvalid {
            get {
                return ResourceManager.GetString("ErrorFormatInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   桁数が規定値を越えています。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string ErrorLengthOver {
            get {
                return ResourceManager.GetString("ErrorLengthOver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0}から{1}の範囲で入力してください。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string ErrorOutsideRange {
            get {
                return ResourceManager.GetString("ErrorOutsideRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;,&quot; ,&quot;:&quot;の文字が含まれています。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string ErrorRestrictionChar {
            get {
                return ResourceManager.GetString("ErrorRestrictionChar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   未入力です。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string ErrorUninput {
            get {
                return ResourceManager.GetString("ErrorUninput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   未選択です。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string ErrorUnselection {
            get {
                return ResourceManager.GetString("ErrorUnselection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サーバのシステム状態により失敗しました。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string FailedInSysData {
            get {
                return ResourceManager.GetString("FailedInSysData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   不正な属性値XML名です。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string InvalidAttributeName {
            get {
                return ResourceManager.GetString("InvalidAttributeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   異常なstsを受信しました。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string InvalidSts {
            get {
                return ResourceManager.GetString("InvalidSts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   システム管理権限を持つユーザでログインしてください に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string LoginAsSystemManager {
            get {
                return ResourceManager.GetString("LoginAsSystemManager", resourceCulture);
            }
        }
        
        /// <summary>
        ///   PBXに接続出来ませんでした。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string MessageConnectFailed {
            get {
                return ResourceManager.GetString("MessageConnectFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   登録/更新に失敗しました。\n入力ユーザＩＤが二重登録です。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string MessageDoubleRegistration {
            get {
                return ResourceManager.GetString("MessageDoubleRegistration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   FPCが単体システムに設定されています。FPC設定を見直して下さい。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string MessageFpcSettingsMismatchInStandAloneSystem {
            get {
                return ResourceManager.GetString("MessageFpcSettingsMismatchInStandAloneSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   コマンドインタフェース送信成功 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string MessageSendCommandInterfacesSucceeded {
            get {
                return ResourceManager.GetString("MessageSendCommandInterfacesSucceeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   予期せぬエラーが発生しました。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string MessageUnexpectedError {
            get {
                return ResourceManager.GetString("MessageUnexpectedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   登録ユーザ数が０件なのでＭＣＩ指令データはありません。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string MessageUserDataNotExist {
            get {
                return ResourceManager.GetString("MessageUserDataNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   IDあるいはパスワードが違います。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string MessageUserIdPasswordInvalid {
            get {
                return ResourceManager.GetString("MessageUserIdPasswordInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   これ以上属性は必要ありません。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string NoMoreAttributeNeeded {
            get {
                return ResourceManager.GetString("NoMoreAttributeNeeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   MCIコマンド指令の正常終了を表わします。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string NormalEnd {
            get {
                return ResourceManager.GetString("NormalEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   参照元の属性がnullです。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string ReferredAttributeIsNull {
            get {
                return ResourceManager.GetString("ReferredAttributeIsNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   参照元の属性が見つかりませんでした。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string ReferredAttributeNotFound {
            get {
                return ResourceManager.GetString("ReferredAttributeNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   必須の属性が見つかりませんでした。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string RequiredAttributeNotFound {
            get {
                return ResourceManager.GetString("RequiredAttributeNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   STSタグまたはERRNタグが見つかりません。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string StsOrErrnNotFound {
            get {
                return ResourceManager.GetString("StsOrErrnNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   タイムアウトしました。 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string Timeout {
            get {
                return ResourceManager.GetString("Timeout", resourceCulture);
            }
        }
    }
}
