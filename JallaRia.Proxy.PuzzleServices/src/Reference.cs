namespace JallaRia.Proxy.PuzzleServices {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ClientSentPuzzle", Namespace="http://schemas.datacontract.org/2004/07/JallaRia.Web.Models")]
    [System.SerializableAttribute()]
    public partial class ClientSentPuzzle : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PreviewField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                if ((object.ReferenceEquals(this.NameField, value) != true)) {
                    this.NameField = value;
                    this.RaisePropertyChanged("Name");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Preview {
            get {
                return this.PreviewField;
            }
            set {
                if ((object.ReferenceEquals(this.PreviewField, value) != true)) {
                    this.PreviewField = value;
                    this.RaisePropertyChanged("Preview");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="HighScore", Namespace="http://schemas.datacontract.org/2004/07/JallaRia.Web.Models")]
    [System.SerializableAttribute()]
    public partial class HighScore : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.TimeSpan TimeField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                if ((object.ReferenceEquals(this.NameField, value) != true)) {
                    this.NameField = value;
                    this.RaisePropertyChanged("Name");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.TimeSpan Time {
            get {
                return this.TimeField;
            }
            set {
                if ((this.TimeField.Equals(value) != true)) {
                    this.TimeField = value;
                    this.RaisePropertyChanged("Time");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ClientStockPuzzle", Namespace="http://schemas.datacontract.org/2004/07/JallaRia.Web.Models")]
    [System.SerializableAttribute()]
    public partial class ClientStockPuzzle : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ClassificationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> DatePublishedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FilenameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PreviewField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TitleField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Classification {
            get {
                return this.ClassificationField;
            }
            set {
                if ((object.ReferenceEquals(this.ClassificationField, value) != true)) {
                    this.ClassificationField = value;
                    this.RaisePropertyChanged("Classification");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> DatePublished {
            get {
                return this.DatePublishedField;
            }
            set {
                if ((this.DatePublishedField.Equals(value) != true)) {
                    this.DatePublishedField = value;
                    this.RaisePropertyChanged("DatePublished");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.DescriptionField, value) != true)) {
                    this.DescriptionField = value;
                    this.RaisePropertyChanged("Description");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Filename {
            get {
                return this.FilenameField;
            }
            set {
                if ((object.ReferenceEquals(this.FilenameField, value) != true)) {
                    this.FilenameField = value;
                    this.RaisePropertyChanged("Filename");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Preview {
            get {
                return this.PreviewField;
            }
            set {
                if ((object.ReferenceEquals(this.PreviewField, value) != true)) {
                    this.PreviewField = value;
                    this.RaisePropertyChanged("Preview");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Title {
            get {
                return this.TitleField;
            }
            set {
                if ((object.ReferenceEquals(this.TitleField, value) != true)) {
                    this.TitleField = value;
                    this.RaisePropertyChanged("Title");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PuzzleWithPreview", Namespace="http://schemas.datacontract.org/2004/07/JallaRia.Web.Models")]
    [System.SerializableAttribute()]
    public partial class PuzzleWithPreview : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> HidePreviewField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PuzzleIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PreviewUrlField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> HidePreview {
            get {
                return this.HidePreviewField;
            }
            set {
                if ((this.HidePreviewField.Equals(value) != true)) {
                    this.HidePreviewField = value;
                    this.RaisePropertyChanged("HidePreview");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PuzzleId {
            get {
                return this.PuzzleIdField;
            }
            set {
                if ((object.ReferenceEquals(this.PuzzleIdField, value) != true)) {
                    this.PuzzleIdField = value;
                    this.RaisePropertyChanged("PuzzleId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PreviewUrl {
            get {
                return this.PreviewUrlField;
            }
            set {
                if ((object.ReferenceEquals(this.PreviewUrlField, value) != true)) {
                    this.PreviewUrlField = value;
                    this.RaisePropertyChanged("PreviewUrl");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="PuzzleServices.PuzzleStore")]
    public interface PuzzleStore {
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/PuzzleStore/GiveFeedback", ReplyAction="http://tempuri.org/PuzzleStore/GiveFeedbackResponse")]
        System.IAsyncResult BeginGiveFeedback(string Name, string Email, string Subject, string Body, System.AsyncCallback callback, object asyncState);
        
        void EndGiveFeedback(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/PuzzleStore/SolvePuzzle", ReplyAction="http://tempuri.org/PuzzleStore/SolvePuzzleResponse")]
        System.IAsyncResult BeginSolvePuzzle(string PuzzleId, int Count, System.TimeSpan TimeToSolve, System.AsyncCallback callback, object asyncState);
        
        void EndSolvePuzzle(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/PuzzleStore/AddHighScore", ReplyAction="http://tempuri.org/PuzzleStore/AddHighScoreResponse")]
        System.IAsyncResult BeginAddHighScore(string PuzzleId, int Count, System.TimeSpan TimeToSolve, string Name, System.AsyncCallback callback, object asyncState);
        
        void EndAddHighScore(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/PuzzleStore/SolvePuzzleOnFacebook", ReplyAction="http://tempuri.org/PuzzleStore/SolvePuzzleOnFacebookResponse")]
        System.IAsyncResult BeginSolvePuzzleOnFacebook(string PuzzleId, int Count, System.TimeSpan TimeToSolve, long UserId, string UserName, System.Uri UserPicture, System.AsyncCallback callback, object asyncState);
        
        void EndSolvePuzzleOnFacebook(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/PuzzleStore/GetHighScores", ReplyAction="http://tempuri.org/PuzzleStore/GetHighScoresResponse")]
        System.IAsyncResult BeginGetHighScores(string PuzzleId, int Count, System.AsyncCallback callback, object asyncState);
        
        System.Collections.ObjectModel.ObservableCollection<HighScore> EndGetHighScores(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/PuzzleStore/GetBestTime", ReplyAction="http://tempuri.org/PuzzleStore/GetBestTimeResponse")]
        System.IAsyncResult BeginGetBestTime(string PuzzleId, int Count, System.AsyncCallback callback, object asyncState);
        
        System.Nullable<System.TimeSpan> EndGetBestTime(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/PuzzleStore/GetAverageTime", ReplyAction="http://tempuri.org/PuzzleStore/GetAverageTimeResponse")]
        System.IAsyncResult BeginGetAverageTime(string PuzzleId, int Count, System.AsyncCallback callback, object asyncState);
        
        System.Nullable<System.TimeSpan> EndGetAverageTime(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/PuzzleStore/ReportException", ReplyAction="http://tempuri.org/PuzzleStore/ReportExceptionResponse")]
        System.IAsyncResult BeginReportException(string Exception, System.AsyncCallback callback, object asyncState);
        
        void EndReportException(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/PuzzleStore/EmailPuzzle", ReplyAction="http://tempuri.org/PuzzleStore/EmailPuzzleResponse")]
        System.IAsyncResult BeginEmailPuzzle(string PuzzleId, int Count, string From, string ToAddress, bool HidePreview, System.AsyncCallback callback, object asyncState);
        
        bool EndEmailPuzzle(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/PuzzleStore/GetFacebookPostId", ReplyAction="http://tempuri.org/PuzzleStore/GetFacebookPostIdResponse")]
        System.IAsyncResult BeginGetFacebookPostId(string PuzzleId, System.AsyncCallback callback, object asyncState);
        
        string EndGetFacebookPostId(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/PuzzleStore/SetFacebookPostId", ReplyAction="http://tempuri.org/PuzzleStore/SetFacebookPostIdResponse")]
        System.IAsyncResult BeginSetFacebookPostId(string PuzzleId, string PostId, System.AsyncCallback callback, object asyncState);
        
        void EndSetFacebookPostId(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/PuzzleStore/GetPuzzle", ReplyAction="http://tempuri.org/PuzzleStore/GetPuzzleResponse")]
        System.IAsyncResult BeginGetPuzzle(string PuzzleId, System.AsyncCallback callback, object asyncState);
        
        ClientSentPuzzle EndGetPuzzle(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/PuzzleStore/ReSendPuzzle", ReplyAction="http://tempuri.org/PuzzleStore/ReSendPuzzleResponse")]
        System.IAsyncResult BeginReSendPuzzle(string PuzzleId, int Count, bool ShowPreview, System.AsyncCallback callback, object asyncState);
        
        string EndReSendPuzzle(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/PuzzleStore/SendRemotePuzzleWithPreview", ReplyAction="http://tempuri.org/PuzzleStore/SendRemotePuzzleWithPreviewResponse")]
        System.IAsyncResult BeginSendRemotePuzzleWithPreview(byte[] Preview, string Url, int Count, bool ShowPreview, bool IsPublic, string Title, string Description, System.AsyncCallback callback, object asyncState);
        
        PuzzleWithPreview EndSendRemotePuzzleWithPreview(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/PuzzleStore/SendRemotePuzzle", ReplyAction="http://tempuri.org/PuzzleStore/SendRemotePuzzleResponse")]
        System.IAsyncResult BeginSendRemotePuzzle(string Url, int Count, bool ShowPreview, System.AsyncCallback callback, object asyncState);
        
        string EndSendRemotePuzzle(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/PuzzleStore/SendStockPuzzle", ReplyAction="http://tempuri.org/PuzzleStore/SendStockPuzzleResponse")]
        System.IAsyncResult BeginSendStockPuzzle(string Filename, int Count, bool ShowPreview, System.AsyncCallback callback, object asyncState);
        
        string EndSendStockPuzzle(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/PuzzleStore/GetAllStockPuzzles", ReplyAction="http://tempuri.org/PuzzleStore/GetAllStockPuzzlesResponse")]
        System.IAsyncResult BeginGetAllStockPuzzles(System.AsyncCallback callback, object asyncState);
        
        System.Collections.ObjectModel.ObservableCollection<ClientStockPuzzle> EndGetAllStockPuzzles(System.IAsyncResult result);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface PuzzleStoreChannel : PuzzleStore, System.ServiceModel.IClientChannel {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GetHighScoresCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public GetHighScoresCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public System.Collections.ObjectModel.ObservableCollection<HighScore> Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((System.Collections.ObjectModel.ObservableCollection<HighScore>)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GetBestTimeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public GetBestTimeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public System.Nullable<System.TimeSpan> Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((System.Nullable<System.TimeSpan>)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GetAverageTimeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public GetAverageTimeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public System.Nullable<System.TimeSpan> Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((System.Nullable<System.TimeSpan>)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class EmailPuzzleCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public EmailPuzzleCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public bool Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GetFacebookPostIdCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public GetFacebookPostIdCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GetPuzzleCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public GetPuzzleCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public ClientSentPuzzle Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ClientSentPuzzle)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class ReSendPuzzleCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public ReSendPuzzleCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class SendRemotePuzzleWithPreviewCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public SendRemotePuzzleWithPreviewCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public PuzzleWithPreview Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((PuzzleWithPreview)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class SendRemotePuzzleCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public SendRemotePuzzleCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class SendStockPuzzleCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public SendStockPuzzleCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GetAllStockPuzzlesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public GetAllStockPuzzlesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public System.Collections.ObjectModel.ObservableCollection<ClientStockPuzzle> Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((System.Collections.ObjectModel.ObservableCollection<ClientStockPuzzle>)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class PuzzleStoreClient : System.ServiceModel.ClientBase<PuzzleStore>, PuzzleStore {
        
        private BeginOperationDelegate onBeginGiveFeedbackDelegate;
        
        private EndOperationDelegate onEndGiveFeedbackDelegate;
        
        private System.Threading.SendOrPostCallback onGiveFeedbackCompletedDelegate;
        
        private BeginOperationDelegate onBeginSolvePuzzleDelegate;
        
        private EndOperationDelegate onEndSolvePuzzleDelegate;
        
        private System.Threading.SendOrPostCallback onSolvePuzzleCompletedDelegate;
        
        private BeginOperationDelegate onBeginAddHighScoreDelegate;
        
        private EndOperationDelegate onEndAddHighScoreDelegate;
        
        private System.Threading.SendOrPostCallback onAddHighScoreCompletedDelegate;
        
        private BeginOperationDelegate onBeginSolvePuzzleOnFacebookDelegate;
        
        private EndOperationDelegate onEndSolvePuzzleOnFacebookDelegate;
        
        private System.Threading.SendOrPostCallback onSolvePuzzleOnFacebookCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetHighScoresDelegate;
        
        private EndOperationDelegate onEndGetHighScoresDelegate;
        
        private System.Threading.SendOrPostCallback onGetHighScoresCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetBestTimeDelegate;
        
        private EndOperationDelegate onEndGetBestTimeDelegate;
        
        private System.Threading.SendOrPostCallback onGetBestTimeCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetAverageTimeDelegate;
        
        private EndOperationDelegate onEndGetAverageTimeDelegate;
        
        private System.Threading.SendOrPostCallback onGetAverageTimeCompletedDelegate;
        
        private BeginOperationDelegate onBeginReportExceptionDelegate;
        
        private EndOperationDelegate onEndReportExceptionDelegate;
        
        private System.Threading.SendOrPostCallback onReportExceptionCompletedDelegate;
        
        private BeginOperationDelegate onBeginEmailPuzzleDelegate;
        
        private EndOperationDelegate onEndEmailPuzzleDelegate;
        
        private System.Threading.SendOrPostCallback onEmailPuzzleCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetFacebookPostIdDelegate;
        
        private EndOperationDelegate onEndGetFacebookPostIdDelegate;
        
        private System.Threading.SendOrPostCallback onGetFacebookPostIdCompletedDelegate;
        
        private BeginOperationDelegate onBeginSetFacebookPostIdDelegate;
        
        private EndOperationDelegate onEndSetFacebookPostIdDelegate;
        
        private System.Threading.SendOrPostCallback onSetFacebookPostIdCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetPuzzleDelegate;
        
        private EndOperationDelegate onEndGetPuzzleDelegate;
        
        private System.Threading.SendOrPostCallback onGetPuzzleCompletedDelegate;
        
        private BeginOperationDelegate onBeginReSendPuzzleDelegate;
        
        private EndOperationDelegate onEndReSendPuzzleDelegate;
        
        private System.Threading.SendOrPostCallback onReSendPuzzleCompletedDelegate;
        
        private BeginOperationDelegate onBeginSendRemotePuzzleWithPreviewDelegate;
        
        private EndOperationDelegate onEndSendRemotePuzzleWithPreviewDelegate;
        
        private System.Threading.SendOrPostCallback onSendRemotePuzzleWithPreviewCompletedDelegate;
        
        private BeginOperationDelegate onBeginSendRemotePuzzleDelegate;
        
        private EndOperationDelegate onEndSendRemotePuzzleDelegate;
        
        private System.Threading.SendOrPostCallback onSendRemotePuzzleCompletedDelegate;
        
        private BeginOperationDelegate onBeginSendStockPuzzleDelegate;
        
        private EndOperationDelegate onEndSendStockPuzzleDelegate;
        
        private System.Threading.SendOrPostCallback onSendStockPuzzleCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetAllStockPuzzlesDelegate;
        
        private EndOperationDelegate onEndGetAllStockPuzzlesDelegate;
        
        private System.Threading.SendOrPostCallback onGetAllStockPuzzlesCompletedDelegate;
        
        private BeginOperationDelegate onBeginOpenDelegate;
        
        private EndOperationDelegate onEndOpenDelegate;
        
        private System.Threading.SendOrPostCallback onOpenCompletedDelegate;
        
        private BeginOperationDelegate onBeginCloseDelegate;
        
        private EndOperationDelegate onEndCloseDelegate;
        
        private System.Threading.SendOrPostCallback onCloseCompletedDelegate;
        
        public PuzzleStoreClient() : 
                base(new System.ServiceModel.BasicHttpBinding(), new System.ServiceModel.EndpointAddress("http://puzzles.example/PuzzleStore.svc")) {
        }
        
        public PuzzleStoreClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Net.CookieContainer CookieContainer {
            get {
                System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
                if ((httpCookieContainerManager != null)) {
                    return httpCookieContainerManager.CookieContainer;
                }
                else {
                    return null;
                }
            }
            set {
                System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
                if ((httpCookieContainerManager != null)) {
                    httpCookieContainerManager.CookieContainer = value;
                }
                else {
                    throw new System.InvalidOperationException("Unable to set the CookieContainer. Please make sure the binding contains an" +
                            " HttpCookieContainerBindingElement.");
                }
            }
        }

        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> GiveFeedbackCompleted;
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> SolvePuzzleCompleted;
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> AddHighScoreCompleted;
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> SolvePuzzleOnFacebookCompleted;
        public event System.EventHandler<GetHighScoresCompletedEventArgs> GetHighScoresCompleted;
        public event System.EventHandler<GetBestTimeCompletedEventArgs> GetBestTimeCompleted;
        public event System.EventHandler<GetAverageTimeCompletedEventArgs> GetAverageTimeCompleted;
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> ReportExceptionCompleted;
        public event System.EventHandler<EmailPuzzleCompletedEventArgs> EmailPuzzleCompleted;
        public event System.EventHandler<GetFacebookPostIdCompletedEventArgs> GetFacebookPostIdCompleted;
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> SetFacebookPostIdCompleted;
        public event System.EventHandler<GetPuzzleCompletedEventArgs> GetPuzzleCompleted;
        public event System.EventHandler<ReSendPuzzleCompletedEventArgs> ReSendPuzzleCompleted;
        public event System.EventHandler<SendRemotePuzzleWithPreviewCompletedEventArgs> SendRemotePuzzleWithPreviewCompleted;
        public event System.EventHandler<SendRemotePuzzleCompletedEventArgs> SendRemotePuzzleCompleted;
        public event System.EventHandler<SendStockPuzzleCompletedEventArgs> SendStockPuzzleCompleted;
        public event System.EventHandler<GetAllStockPuzzlesCompletedEventArgs> GetAllStockPuzzlesCompleted;
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> OpenCompleted;
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> CloseCompleted;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult PuzzleServices.PuzzleStore.BeginGiveFeedback(string Name, string Email, string Subject, string Body, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGiveFeedback(Name, Email, Subject, Body, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void PuzzleServices.PuzzleStore.EndGiveFeedback(System.IAsyncResult result) {
            base.Channel.EndGiveFeedback(result);
        }
        
        private System.IAsyncResult OnBeginGiveFeedback(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string Name = ((string)(inValues[0]));
            string Email = ((string)(inValues[1]));
            string Subject = ((string)(inValues[2]));
            string Body = ((string)(inValues[3]));
            return ((PuzzleStore)(this)).BeginGiveFeedback(Name, Email, Subject, Body, callback, asyncState);
        }
        
        private object[] OnEndGiveFeedback(System.IAsyncResult result) {
            ((PuzzleStore)(this)).EndGiveFeedback(result);
            return null;
        }
        
        private void OnGiveFeedbackCompleted(object state) {
            if ((this.GiveFeedbackCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GiveFeedbackCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GiveFeedbackAsync(string Name, string Email, string Subject, string Body) {
            this.GiveFeedbackAsync(Name, Email, Subject, Body, null);
        }
        
        public void GiveFeedbackAsync(string Name, string Email, string Subject, string Body, object userState) {
            if ((this.onBeginGiveFeedbackDelegate == null)) {
                this.onBeginGiveFeedbackDelegate = new BeginOperationDelegate(this.OnBeginGiveFeedback);
            }
            if ((this.onEndGiveFeedbackDelegate == null)) {
                this.onEndGiveFeedbackDelegate = new EndOperationDelegate(this.OnEndGiveFeedback);
            }
            if ((this.onGiveFeedbackCompletedDelegate == null)) {
                this.onGiveFeedbackCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGiveFeedbackCompleted);
            }
            base.InvokeAsync(this.onBeginGiveFeedbackDelegate, new object[] {
                        Name,
                        Email,
                        Subject,
                        Body}, this.onEndGiveFeedbackDelegate, this.onGiveFeedbackCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult PuzzleServices.PuzzleStore.BeginSolvePuzzle(string PuzzleId, int Count, System.TimeSpan TimeToSolve, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSolvePuzzle(PuzzleId, Count, TimeToSolve, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void PuzzleServices.PuzzleStore.EndSolvePuzzle(System.IAsyncResult result) {
            base.Channel.EndSolvePuzzle(result);
        }
        
        private System.IAsyncResult OnBeginSolvePuzzle(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string PuzzleId = ((string)(inValues[0]));
            int Count = ((int)(inValues[1]));
            System.TimeSpan TimeToSolve = ((System.TimeSpan)(inValues[2]));
            return ((PuzzleStore)(this)).BeginSolvePuzzle(PuzzleId, Count, TimeToSolve, callback, asyncState);
        }
        
        private object[] OnEndSolvePuzzle(System.IAsyncResult result) {
            ((PuzzleStore)(this)).EndSolvePuzzle(result);
            return null;
        }
        
        private void OnSolvePuzzleCompleted(object state) {
            if ((this.SolvePuzzleCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.SolvePuzzleCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void SolvePuzzleAsync(string PuzzleId, int Count, System.TimeSpan TimeToSolve) {
            this.SolvePuzzleAsync(PuzzleId, Count, TimeToSolve, null);
        }
        
        public void SolvePuzzleAsync(string PuzzleId, int Count, System.TimeSpan TimeToSolve, object userState) {
            if ((this.onBeginSolvePuzzleDelegate == null)) {
                this.onBeginSolvePuzzleDelegate = new BeginOperationDelegate(this.OnBeginSolvePuzzle);
            }
            if ((this.onEndSolvePuzzleDelegate == null)) {
                this.onEndSolvePuzzleDelegate = new EndOperationDelegate(this.OnEndSolvePuzzle);
            }
            if ((this.onSolvePuzzleCompletedDelegate == null)) {
                this.onSolvePuzzleCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSolvePuzzleCompleted);
            }
            base.InvokeAsync(this.onBeginSolvePuzzleDelegate, new object[] {
                        PuzzleId,
                        Count,
                        TimeToSolve}, this.onEndSolvePuzzleDelegate, this.onSolvePuzzleCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult PuzzleServices.PuzzleStore.BeginAddHighScore(string PuzzleId, int Count, System.TimeSpan TimeToSolve, string Name, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginAddHighScore(PuzzleId, Count, TimeToSolve, Name, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void PuzzleServices.PuzzleStore.EndAddHighScore(System.IAsyncResult result) {
            base.Channel.EndAddHighScore(result);
        }
        
        private System.IAsyncResult OnBeginAddHighScore(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string PuzzleId = ((string)(inValues[0]));
            int Count = ((int)(inValues[1]));
            System.TimeSpan TimeToSolve = ((System.TimeSpan)(inValues[2]));
            string Name = ((string)(inValues[3]));
            return ((PuzzleStore)(this)).BeginAddHighScore(PuzzleId, Count, TimeToSolve, Name, callback, asyncState);
        }
        
        private object[] OnEndAddHighScore(System.IAsyncResult result) {
            ((PuzzleStore)(this)).EndAddHighScore(result);
            return null;
        }
        
        private void OnAddHighScoreCompleted(object state) {
            if ((this.AddHighScoreCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.AddHighScoreCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void AddHighScoreAsync(string PuzzleId, int Count, System.TimeSpan TimeToSolve, string Name) {
            this.AddHighScoreAsync(PuzzleId, Count, TimeToSolve, Name, null);
        }
        
        public void AddHighScoreAsync(string PuzzleId, int Count, System.TimeSpan TimeToSolve, string Name, object userState) {
            if ((this.onBeginAddHighScoreDelegate == null)) {
                this.onBeginAddHighScoreDelegate = new BeginOperationDelegate(this.OnBeginAddHighScore);
            }
            if ((this.onEndAddHighScoreDelegate == null)) {
                this.onEndAddHighScoreDelegate = new EndOperationDelegate(this.OnEndAddHighScore);
            }
            if ((this.onAddHighScoreCompletedDelegate == null)) {
                this.onAddHighScoreCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnAddHighScoreCompleted);
            }
            base.InvokeAsync(this.onBeginAddHighScoreDelegate, new object[] {
                        PuzzleId,
                        Count,
                        TimeToSolve,
                        Name}, this.onEndAddHighScoreDelegate, this.onAddHighScoreCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult PuzzleServices.PuzzleStore.BeginSolvePuzzleOnFacebook(string PuzzleId, int Count, System.TimeSpan TimeToSolve, long UserId, string UserName, System.Uri UserPicture, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSolvePuzzleOnFacebook(PuzzleId, Count, TimeToSolve, UserId, UserName, UserPicture, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void PuzzleServices.PuzzleStore.EndSolvePuzzleOnFacebook(System.IAsyncResult result) {
            base.Channel.EndSolvePuzzleOnFacebook(result);
        }
        
        private System.IAsyncResult OnBeginSolvePuzzleOnFacebook(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string PuzzleId = ((string)(inValues[0]));
            int Count = ((int)(inValues[1]));
            System.TimeSpan TimeToSolve = ((System.TimeSpan)(inValues[2]));
            long UserId = ((long)(inValues[3]));
            string UserName = ((string)(inValues[4]));
            System.Uri UserPicture = ((System.Uri)(inValues[5]));
            return ((PuzzleStore)(this)).BeginSolvePuzzleOnFacebook(PuzzleId, Count, TimeToSolve, UserId, UserName, UserPicture, callback, asyncState);
        }
        
        private object[] OnEndSolvePuzzleOnFacebook(System.IAsyncResult result) {
            ((PuzzleStore)(this)).EndSolvePuzzleOnFacebook(result);
            return null;
        }
        
        private void OnSolvePuzzleOnFacebookCompleted(object state) {
            if ((this.SolvePuzzleOnFacebookCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.SolvePuzzleOnFacebookCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void SolvePuzzleOnFacebookAsync(string PuzzleId, int Count, System.TimeSpan TimeToSolve, long UserId, string UserName, System.Uri UserPicture) {
            this.SolvePuzzleOnFacebookAsync(PuzzleId, Count, TimeToSolve, UserId, UserName, UserPicture, null);
        }
        
        public void SolvePuzzleOnFacebookAsync(string PuzzleId, int Count, System.TimeSpan TimeToSolve, long UserId, string UserName, System.Uri UserPicture, object userState) {
            if ((this.onBeginSolvePuzzleOnFacebookDelegate == null)) {
                this.onBeginSolvePuzzleOnFacebookDelegate = new BeginOperationDelegate(this.OnBeginSolvePuzzleOnFacebook);
            }
            if ((this.onEndSolvePuzzleOnFacebookDelegate == null)) {
                this.onEndSolvePuzzleOnFacebookDelegate = new EndOperationDelegate(this.OnEndSolvePuzzleOnFacebook);
            }
            if ((this.onSolvePuzzleOnFacebookCompletedDelegate == null)) {
                this.onSolvePuzzleOnFacebookCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSolvePuzzleOnFacebookCompleted);
            }
            base.InvokeAsync(this.onBeginSolvePuzzleOnFacebookDelegate, new object[] {
                        PuzzleId,
                        Count,
                        TimeToSolve,
                        UserId,
                        UserName,
                        UserPicture}, this.onEndSolvePuzzleOnFacebookDelegate, this.onSolvePuzzleOnFacebookCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult PuzzleServices.PuzzleStore.BeginGetHighScores(string PuzzleId, int Count, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetHighScores(PuzzleId, Count, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Collections.ObjectModel.ObservableCollection<HighScore> PuzzleServices.PuzzleStore.EndGetHighScores(System.IAsyncResult result) {
            return base.Channel.EndGetHighScores(result);
        }
        
        private System.IAsyncResult OnBeginGetHighScores(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string PuzzleId = ((string)(inValues[0]));
            int Count = ((int)(inValues[1]));
            return ((PuzzleStore)(this)).BeginGetHighScores(PuzzleId, Count, callback, asyncState);
        }
        
        private object[] OnEndGetHighScores(System.IAsyncResult result) {
            System.Collections.ObjectModel.ObservableCollection<HighScore> retVal = ((PuzzleStore)(this)).EndGetHighScores(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetHighScoresCompleted(object state) {
            if ((this.GetHighScoresCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetHighScoresCompleted(this, new GetHighScoresCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetHighScoresAsync(string PuzzleId, int Count) {
            this.GetHighScoresAsync(PuzzleId, Count, null);
        }
        
        public void GetHighScoresAsync(string PuzzleId, int Count, object userState) {
            if ((this.onBeginGetHighScoresDelegate == null)) {
                this.onBeginGetHighScoresDelegate = new BeginOperationDelegate(this.OnBeginGetHighScores);
            }
            if ((this.onEndGetHighScoresDelegate == null)) {
                this.onEndGetHighScoresDelegate = new EndOperationDelegate(this.OnEndGetHighScores);
            }
            if ((this.onGetHighScoresCompletedDelegate == null)) {
                this.onGetHighScoresCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetHighScoresCompleted);
            }
            base.InvokeAsync(this.onBeginGetHighScoresDelegate, new object[] {
                        PuzzleId,
                        Count}, this.onEndGetHighScoresDelegate, this.onGetHighScoresCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult PuzzleServices.PuzzleStore.BeginGetBestTime(string PuzzleId, int Count, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetBestTime(PuzzleId, Count, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Nullable<System.TimeSpan> PuzzleServices.PuzzleStore.EndGetBestTime(System.IAsyncResult result) {
            return base.Channel.EndGetBestTime(result);
        }
        
        private System.IAsyncResult OnBeginGetBestTime(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string PuzzleId = ((string)(inValues[0]));
            int Count = ((int)(inValues[1]));
            return ((PuzzleStore)(this)).BeginGetBestTime(PuzzleId, Count, callback, asyncState);
        }
        
        private object[] OnEndGetBestTime(System.IAsyncResult result) {
            System.Nullable<System.TimeSpan> retVal = ((PuzzleStore)(this)).EndGetBestTime(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetBestTimeCompleted(object state) {
            if ((this.GetBestTimeCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetBestTimeCompleted(this, new GetBestTimeCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetBestTimeAsync(string PuzzleId, int Count) {
            this.GetBestTimeAsync(PuzzleId, Count, null);
        }
        
        public void GetBestTimeAsync(string PuzzleId, int Count, object userState) {
            if ((this.onBeginGetBestTimeDelegate == null)) {
                this.onBeginGetBestTimeDelegate = new BeginOperationDelegate(this.OnBeginGetBestTime);
            }
            if ((this.onEndGetBestTimeDelegate == null)) {
                this.onEndGetBestTimeDelegate = new EndOperationDelegate(this.OnEndGetBestTime);
            }
            if ((this.onGetBestTimeCompletedDelegate == null)) {
                this.onGetBestTimeCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetBestTimeCompleted);
            }
            base.InvokeAsync(this.onBeginGetBestTimeDelegate, new object[] {
                        PuzzleId,
                        Count}, this.onEndGetBestTimeDelegate, this.onGetBestTimeCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult PuzzleServices.PuzzleStore.BeginGetAverageTime(string PuzzleId, int Count, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetAverageTime(PuzzleId, Count, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Nullable<System.TimeSpan> PuzzleServices.PuzzleStore.EndGetAverageTime(System.IAsyncResult result) {
            return base.Channel.EndGetAverageTime(result);
        }
        
        private System.IAsyncResult OnBeginGetAverageTime(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string PuzzleId = ((string)(inValues[0]));
            int Count = ((int)(inValues[1]));
            return ((PuzzleStore)(this)).BeginGetAverageTime(PuzzleId, Count, callback, asyncState);
        }
        
        private object[] OnEndGetAverageTime(System.IAsyncResult result) {
            System.Nullable<System.TimeSpan> retVal = ((PuzzleStore)(this)).EndGetAverageTime(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetAverageTimeCompleted(object state) {
            if ((this.GetAverageTimeCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetAverageTimeCompleted(this, new GetAverageTimeCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetAverageTimeAsync(string PuzzleId, int Count) {
            this.GetAverageTimeAsync(PuzzleId, Count, null);
        }
        
        public void GetAverageTimeAsync(string PuzzleId, int Count, object userState) {
            if ((this.onBeginGetAverageTimeDelegate == null)) {
                this.onBeginGetAverageTimeDelegate = new BeginOperationDelegate(this.OnBeginGetAverageTime);
            }
            if ((this.onEndGetAverageTimeDelegate == null)) {
                this.onEndGetAverageTimeDelegate = new EndOperationDelegate(this.OnEndGetAverageTime);
            }
            if ((this.onGetAverageTimeCompletedDelegate == null)) {
                this.onGetAverageTimeCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetAverageTimeCompleted);
            }
            base.InvokeAsync(this.onBeginGetAverageTimeDelegate, new object[] {
                        PuzzleId,
                        Count}, this.onEndGetAverageTimeDelegate, this.onGetAverageTimeCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult PuzzleServices.PuzzleStore.BeginReportException(string Exception, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginReportException(Exception, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void PuzzleServices.PuzzleStore.EndReportException(System.IAsyncResult result) {
            base.Channel.EndReportException(result);
        }
        
        private System.IAsyncResult OnBeginReportException(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string Exception = ((string)(inValues[0]));
            return ((PuzzleStore)(this)).BeginReportException(Exception, callback, asyncState);
        }
        
        private object[] OnEndReportException(System.IAsyncResult result) {
            ((PuzzleStore)(this)).EndReportException(result);
            return null;
        }
        
        private void OnReportExceptionCompleted(object state) {
            if ((this.ReportExceptionCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.ReportExceptionCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void ReportExceptionAsync(string Exception) {
            this.ReportExceptionAsync(Exception, null);
        }
        
        public void ReportExceptionAsync(string Exception, object userState) {
            if ((this.onBeginReportExceptionDelegate == null)) {
                this.onBeginReportExceptionDelegate = new BeginOperationDelegate(this.OnBeginReportException);
            }
            if ((this.onEndReportExceptionDelegate == null)) {
                this.onEndReportExceptionDelegate = new EndOperationDelegate(this.OnEndReportException);
            }
            if ((this.onReportExceptionCompletedDelegate == null)) {
                this.onReportExceptionCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnReportExceptionCompleted);
            }
            base.InvokeAsync(this.onBeginReportExceptionDelegate, new object[] {
                        Exception}, this.onEndReportExceptionDelegate, this.onReportExceptionCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult PuzzleServices.PuzzleStore.BeginEmailPuzzle(string PuzzleId, int Count, string From, string ToAddress, bool HidePreview, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginEmailPuzzle(PuzzleId, Count, From, ToAddress, HidePreview, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        bool PuzzleServices.PuzzleStore.EndEmailPuzzle(System.IAsyncResult result) {
            return base.Channel.EndEmailPuzzle(result);
        }
        
        private System.IAsyncResult OnBeginEmailPuzzle(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string PuzzleId = ((string)(inValues[0]));
            int Count = ((int)(inValues[1]));
            string From = ((string)(inValues[2]));
            string ToAddress = ((string)(inValues[3]));
            bool HidePreview = ((bool)(inValues[4]));
            return ((PuzzleStore)(this)).BeginEmailPuzzle(PuzzleId, Count, From, ToAddress, HidePreview, callback, asyncState);
        }
        
        private object[] OnEndEmailPuzzle(System.IAsyncResult result) {
            bool retVal = ((PuzzleStore)(this)).EndEmailPuzzle(result);
            return new object[] {
                    retVal};
        }
        
        private void OnEmailPuzzleCompleted(object state) {
            if ((this.EmailPuzzleCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.EmailPuzzleCompleted(this, new EmailPuzzleCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void EmailPuzzleAsync(string PuzzleId, int Count, string From, string ToAddress, bool HidePreview) {
            this.EmailPuzzleAsync(PuzzleId, Count, From, ToAddress, HidePreview, null);
        }
        
        public void EmailPuzzleAsync(string PuzzleId, int Count, string From, string ToAddress, bool HidePreview, object userState) {
            if ((this.onBeginEmailPuzzleDelegate == null)) {
                this.onBeginEmailPuzzleDelegate = new BeginOperationDelegate(this.OnBeginEmailPuzzle);
            }
            if ((this.onEndEmailPuzzleDelegate == null)) {
                this.onEndEmailPuzzleDelegate = new EndOperationDelegate(this.OnEndEmailPuzzle);
            }
            if ((this.onEmailPuzzleCompletedDelegate == null)) {
                this.onEmailPuzzleCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnEmailPuzzleCompleted);
            }
            base.InvokeAsync(this.onBeginEmailPuzzleDelegate, new object[] {
                        PuzzleId,
                        Count,
                        From,
                        ToAddress,
                        HidePreview}, this.onEndEmailPuzzleDelegate, this.onEmailPuzzleCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult PuzzleServices.PuzzleStore.BeginGetFacebookPostId(string PuzzleId, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetFacebookPostId(PuzzleId, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        string PuzzleServices.PuzzleStore.EndGetFacebookPostId(System.IAsyncResult result) {
            return base.Channel.EndGetFacebookPostId(result);
        }
        
        private System.IAsyncResult OnBeginGetFacebookPostId(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string PuzzleId = ((string)(inValues[0]));
            return ((PuzzleStore)(this)).BeginGetFacebookPostId(PuzzleId, callback, asyncState);
        }
        
        private object[] OnEndGetFacebookPostId(System.IAsyncResult result) {
            string retVal = ((PuzzleStore)(this)).EndGetFacebookPostId(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetFacebookPostIdCompleted(object state) {
            if ((this.GetFacebookPostIdCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetFacebookPostIdCompleted(this, new GetFacebookPostIdCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetFacebookPostIdAsync(string PuzzleId) {
            this.GetFacebookPostIdAsync(PuzzleId, null);
        }
        
        public void GetFacebookPostIdAsync(string PuzzleId, object userState) {
            if ((this.onBeginGetFacebookPostIdDelegate == null)) {
                this.onBeginGetFacebookPostIdDelegate = new BeginOperationDelegate(this.OnBeginGetFacebookPostId);
            }
            if ((this.onEndGetFacebookPostIdDelegate == null)) {
                this.onEndGetFacebookPostIdDelegate = new EndOperationDelegate(this.OnEndGetFacebookPostId);
            }
            if ((this.onGetFacebookPostIdCompletedDelegate == null)) {
                this.onGetFacebookPostIdCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetFacebookPostIdCompleted);
            }
            base.InvokeAsync(this.onBeginGetFacebookPostIdDelegate, new object[] {
                        PuzzleId}, this.onEndGetFacebookPostIdDelegate, this.onGetFacebookPostIdCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult PuzzleServices.PuzzleStore.BeginSetFacebookPostId(string PuzzleId, string PostId, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSetFacebookPostId(PuzzleId, PostId, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void PuzzleServices.PuzzleStore.EndSetFacebookPostId(System.IAsyncResult result) {
            base.Channel.EndSetFacebookPostId(result);
        }
        
        private System.IAsyncResult OnBeginSetFacebookPostId(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string PuzzleId = ((string)(inValues[0]));
            string PostId = ((string)(inValues[1]));
            return ((PuzzleStore)(this)).BeginSetFacebookPostId(PuzzleId, PostId, callback, asyncState);
        }
        
        private object[] OnEndSetFacebookPostId(System.IAsyncResult result) {
            ((PuzzleStore)(this)).EndSetFacebookPostId(result);
            return null;
        }
        
        private void OnSetFacebookPostIdCompleted(object state) {
            if ((this.SetFacebookPostIdCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.SetFacebookPostIdCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void SetFacebookPostIdAsync(string PuzzleId, string PostId) {
            this.SetFacebookPostIdAsync(PuzzleId, PostId, null);
        }
        
        public void SetFacebookPostIdAsync(string PuzzleId, string PostId, object userState) {
            if ((this.onBeginSetFacebookPostIdDelegate == null)) {
                this.onBeginSetFacebookPostIdDelegate = new BeginOperationDelegate(this.OnBeginSetFacebookPostId);
            }
            if ((this.onEndSetFacebookPostIdDelegate == null)) {
                this.onEndSetFacebookPostIdDelegate = new EndOperationDelegate(this.OnEndSetFacebookPostId);
            }
            if ((this.onSetFacebookPostIdCompletedDelegate == null)) {
                this.onSetFacebookPostIdCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSetFacebookPostIdCompleted);
            }
            base.InvokeAsync(this.onBeginSetFacebookPostIdDelegate, new object[] {
                        PuzzleId,
                        PostId}, this.onEndSetFacebookPostIdDelegate, this.onSetFacebookPostIdCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult PuzzleServices.PuzzleStore.BeginGetPuzzle(string PuzzleId, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetPuzzle(PuzzleId, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClientSentPuzzle PuzzleServices.PuzzleStore.EndGetPuzzle(System.IAsyncResult result) {
            return base.Channel.EndGetPuzzle(result);
        }
        
        private System.IAsyncResult OnBeginGetPuzzle(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string PuzzleId = ((string)(inValues[0]));
            return ((PuzzleStore)(this)).BeginGetPuzzle(PuzzleId, callback, asyncState);
        }
        
        private object[] OnEndGetPuzzle(System.IAsyncResult result) {
            ClientSentPuzzle retVal = ((PuzzleStore)(this)).EndGetPuzzle(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetPuzzleCompleted(object state) {
            if ((this.GetPuzzleCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetPuzzleCompleted(this, new GetPuzzleCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetPuzzleAsync(string PuzzleId) {
            this.GetPuzzleAsync(PuzzleId, null);
        }
        
        public void GetPuzzleAsync(string PuzzleId, object userState) {
            if ((this.onBeginGetPuzzleDelegate == null)) {
                this.onBeginGetPuzzleDelegate = new BeginOperationDelegate(this.OnBeginGetPuzzle);
            }
            if ((this.onEndGetPuzzleDelegate == null)) {
                this.onEndGetPuzzleDelegate = new EndOperationDelegate(this.OnEndGetPuzzle);
            }
            if ((this.onGetPuzzleCompletedDelegate == null)) {
                this.onGetPuzzleCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetPuzzleCompleted);
            }
            base.InvokeAsync(this.onBeginGetPuzzleDelegate, new object[] {
                        PuzzleId}, this.onEndGetPuzzleDelegate, this.onGetPuzzleCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult PuzzleServices.PuzzleStore.BeginReSendPuzzle(string PuzzleId, int Count, bool ShowPreview, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginReSendPuzzle(PuzzleId, Count, ShowPreview, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        string PuzzleServices.PuzzleStore.EndReSendPuzzle(System.IAsyncResult result) {
            return base.Channel.EndReSendPuzzle(result);
        }
        
        private System.IAsyncResult OnBeginReSendPuzzle(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string PuzzleId = ((string)(inValues[0]));
            int Count = ((int)(inValues[1]));
            bool ShowPreview = ((bool)(inValues[2]));
            return ((PuzzleStore)(this)).BeginReSendPuzzle(PuzzleId, Count, ShowPreview, callback, asyncState);
        }
        
        private object[] OnEndReSendPuzzle(System.IAsyncResult result) {
            string retVal = ((PuzzleStore)(this)).EndReSendPuzzle(result);
            return new object[] {
                    retVal};
        }
        
        private void OnReSendPuzzleCompleted(object state) {
            if ((this.ReSendPuzzleCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.ReSendPuzzleCompleted(this, new ReSendPuzzleCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void ReSendPuzzleAsync(string PuzzleId, int Count, bool ShowPreview) {
            this.ReSendPuzzleAsync(PuzzleId, Count, ShowPreview, null);
        }
        
        public void ReSendPuzzleAsync(string PuzzleId, int Count, bool ShowPreview, object userState) {
            if ((this.onBeginReSendPuzzleDelegate == null)) {
                this.onBeginReSendPuzzleDelegate = new BeginOperationDelegate(this.OnBeginReSendPuzzle);
            }
            if ((this.onEndReSendPuzzleDelegate == null)) {
                this.onEndReSendPuzzleDelegate = new EndOperationDelegate(this.OnEndReSendPuzzle);
            }
            if ((this.onReSendPuzzleCompletedDelegate == null)) {
                this.onReSendPuzzleCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnReSendPuzzleCompleted);
            }
            base.InvokeAsync(this.onBeginReSendPuzzleDelegate, new object[] {
                        PuzzleId,
                        Count,
                        ShowPreview}, this.onEndReSendPuzzleDelegate, this.onReSendPuzzleCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult PuzzleServices.PuzzleStore.BeginSendRemotePuzzleWithPreview(byte[] Preview, string Url, int Count, bool ShowPreview, bool IsPublic, string Title, string Description, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSendRemotePuzzleWithPreview(Preview, Url, Count, ShowPreview, IsPublic, Title, Description, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PuzzleWithPreview PuzzleServices.PuzzleStore.EndSendRemotePuzzleWithPreview(System.IAsyncResult result) {
            return base.Channel.EndSendRemotePuzzleWithPreview(result);
        }
        
        private System.IAsyncResult OnBeginSendRemotePuzzleWithPreview(object[] inValues, System.AsyncCallback callback, object asyncState) {
            byte[] Preview = ((byte[])(inValues[0]));
            string Url = ((string)(inValues[1]));
            int Count = ((int)(inValues[2]));
            bool ShowPreview = ((bool)(inValues[3]));
            bool IsPublic = ((bool)(inValues[4]));
            string Title = ((string)(inValues[5]));
            string Description = ((string)(inValues[6]));
            return ((PuzzleStore)(this)).BeginSendRemotePuzzleWithPreview(Preview, Url, Count, ShowPreview, IsPublic, Title, Description, callback, asyncState);
        }
        
        private object[] OnEndSendRemotePuzzleWithPreview(System.IAsyncResult result) {
            PuzzleWithPreview retVal = ((PuzzleStore)(this)).EndSendRemotePuzzleWithPreview(result);
            return new object[] {
                    retVal};
        }
        
        private void OnSendRemotePuzzleWithPreviewCompleted(object state) {
            if ((this.SendRemotePuzzleWithPreviewCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.SendRemotePuzzleWithPreviewCompleted(this, new SendRemotePuzzleWithPreviewCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void SendRemotePuzzleWithPreviewAsync(byte[] Preview, string Url, int Count, bool ShowPreview, bool IsPublic, string Title, string Description) {
            this.SendRemotePuzzleWithPreviewAsync(Preview, Url, Count, ShowPreview, IsPublic, Title, Description, null);
        }
        
        public void SendRemotePuzzleWithPreviewAsync(byte[] Preview, string Url, int Count, bool ShowPreview, bool IsPublic, string Title, string Description, object userState) {
            if ((this.onBeginSendRemotePuzzleWithPreviewDelegate == null)) {
                this.onBeginSendRemotePuzzleWithPreviewDelegate = new BeginOperationDelegate(this.OnBeginSendRemotePuzzleWithPreview);
            }
            if ((this.onEndSendRemotePuzzleWithPreviewDelegate == null)) {
                this.onEndSendRemotePuzzleWithPreviewDelegate = new EndOperationDelegate(this.OnEndSendRemotePuzzleWithPreview);
            }
            if ((this.onSendRemotePuzzleWithPreviewCompletedDelegate == null)) {
                this.onSendRemotePuzzleWithPreviewCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSendRemotePuzzleWithPreviewCompleted);
            }
            base.InvokeAsync(this.onBeginSendRemotePuzzleWithPreviewDelegate, new object[] {
                        Preview,
                        Url,
                        Count,
                        ShowPreview,
                        IsPublic,
                        Title,
                        Description}, this.onEndSendRemotePuzzleWithPreviewDelegate, this.onSendRemotePuzzleWithPreviewCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult PuzzleServices.PuzzleStore.BeginSendRemotePuzzle(string Url, int Count, bool ShowPreview, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSendRemotePuzzle(Url, Count, ShowPreview, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        string PuzzleServices.PuzzleStore.EndSendRemotePuzzle(System.IAsyncResult result) {
            return base.Channel.EndSendRemotePuzzle(result);
        }
        
        private System.IAsyncResult OnBeginSendRemotePuzzle(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string Url = ((string)(inValues[0]));
            int Count = ((int)(inValues[1]));
            bool ShowPreview = ((bool)(inValues[2]));
            return ((PuzzleStore)(this)).BeginSendRemotePuzzle(Url, Count, ShowPreview, callback, asyncState);
        }
        
        private object[] OnEndSendRemotePuzzle(System.IAsyncResult result) {
            string retVal = ((PuzzleStore)(this)).EndSendRemotePuzzle(result);
            return new object[] {
                    retVal};
        }
        
        private void OnSendRemotePuzzleCompleted(object state) {
            if ((this.SendRemotePuzzleCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.SendRemotePuzzleCompleted(this, new SendRemotePuzzleCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void SendRemotePuzzleAsync(string Url, int Count, bool ShowPreview) {
            this.SendRemotePuzzleAsync(Url, Count, ShowPreview, null);
        }
        
        public void SendRemotePuzzleAsync(string Url, int Count, bool ShowPreview, object userState) {
            if ((this.onBeginSendRemotePuzzleDelegate == null)) {
                this.onBeginSendRemotePuzzleDelegate = new BeginOperationDelegate(this.OnBeginSendRemotePuzzle);
            }
            if ((this.onEndSendRemotePuzzleDelegate == null)) {
                this.onEndSendRemotePuzzleDelegate = new EndOperationDelegate(this.OnEndSendRemotePuzzle);
            }
            if ((this.onSendRemotePuzzleCompletedDelegate == null)) {
                this.onSendRemotePuzzleCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSendRemotePuzzleCompleted);
            }
            base.InvokeAsync(this.onBeginSendRemotePuzzleDelegate, new object[] {
                        Url,
                        Count,
                        ShowPreview}, this.onEndSendRemotePuzzleDelegate, this.onSendRemotePuzzleCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult PuzzleServices.PuzzleStore.BeginSendStockPuzzle(string Filename, int Count, bool ShowPreview, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSendStockPuzzle(Filename, Count, ShowPreview, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        string PuzzleServices.PuzzleStore.EndSendStockPuzzle(System.IAsyncResult result) {
            return base.Channel.EndSendStockPuzzle(result);
        }
        
        private System.IAsyncResult OnBeginSendStockPuzzle(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string Filename = ((string)(inValues[0]));
            int Count = ((int)(inValues[1]));
            bool ShowPreview = ((bool)(inValues[2]));
            return ((PuzzleStore)(this)).BeginSendStockPuzzle(Filename, Count, ShowPreview, callback, asyncState);
        }
        
        private object[] OnEndSendStockPuzzle(System.IAsyncResult result) {
            string retVal = ((PuzzleStore)(this)).EndSendStockPuzzle(result);
            return new object[] {
                    retVal};
        }
        
        private void OnSendStockPuzzleCompleted(object state) {
            if ((this.SendStockPuzzleCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.SendStockPuzzleCompleted(this, new SendStockPuzzleCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void SendStockPuzzleAsync(string Filename, int Count, bool ShowPreview) {
            this.SendStockPuzzleAsync(Filename, Count, ShowPreview, null);
        }
        
        public void SendStockPuzzleAsync(string Filename, int Count, bool ShowPreview, object userState) {
            if ((this.onBeginSendStockPuzzleDelegate == null)) {
                this.onBeginSendStockPuzzleDelegate = new BeginOperationDelegate(this.OnBeginSendStockPuzzle);
            }
            if ((this.onEndSendStockPuzzleDelegate == null)) {
                this.onEndSendStockPuzzleDelegate = new EndOperationDelegate(this.OnEndSendStockPuzzle);
            }
            if ((this.onSendStockPuzzleCompletedDelegate == null)) {
                this.onSendStockPuzzleCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSendStockPuzzleCompleted);
            }
            base.InvokeAsync(this.onBeginSendStockPuzzleDelegate, new object[] {
                        Filename,
                        Count,
                        ShowPreview}, this.onEndSendStockPuzzleDelegate, this.onSendStockPuzzleCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult PuzzleServices.PuzzleStore.BeginGetAllStockPuzzles(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetAllStockPuzzles(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Collections.ObjectModel.ObservableCollection<ClientStockPuzzle> PuzzleServices.PuzzleStore.EndGetAllStockPuzzles(System.IAsyncResult result) {
            return base.Channel.EndGetAllStockPuzzles(result);
        }
        
        private System.IAsyncResult OnBeginGetAllStockPuzzles(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((PuzzleStore)(this)).BeginGetAllStockPuzzles(callback, asyncState);
        }
        
        private object[] OnEndGetAllStockPuzzles(System.IAsyncResult result) {
            System.Collections.ObjectModel.ObservableCollection<ClientStockPuzzle> retVal = ((PuzzleStore)(this)).EndGetAllStockPuzzles(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetAllStockPuzzlesCompleted(object state) {
            if ((this.GetAllStockPuzzlesCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetAllStockPuzzlesCompleted(this, new GetAllStockPuzzlesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetAllStockPuzzlesAsync() {
            this.GetAllStockPuzzlesAsync(null);
        }
        
        public void GetAllStockPuzzlesAsync(object userState) {
            if ((this.onBeginGetAllStockPuzzlesDelegate == null)) {
                this.onBeginGetAllStockPuzzlesDelegate = new BeginOperationDelegate(this.OnBeginGetAllStockPuzzles);
            }
            if ((this.onEndGetAllStockPuzzlesDelegate == null)) {
                this.onEndGetAllStockPuzzlesDelegate = new EndOperationDelegate(this.OnEndGetAllStockPuzzles);
            }
            if ((this.onGetAllStockPuzzlesCompletedDelegate == null)) {
                this.onGetAllStockPuzzlesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetAllStockPuzzlesCompleted);
            }
            base.InvokeAsync(this.onBeginGetAllStockPuzzlesDelegate, null, this.onEndGetAllStockPuzzlesDelegate, this.onGetAllStockPuzzlesCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginOpen(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(callback, asyncState);
        }
        
        private object[] OnEndOpen(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndOpen(result);
            return null;
        }
        
        private void OnOpenCompleted(object state) {
            if ((this.OpenCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.OpenCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void OpenAsync() {
            this.OpenAsync(null);
        }
        
        public void OpenAsync(object userState) {
            if ((this.onBeginOpenDelegate == null)) {
                this.onBeginOpenDelegate = new BeginOperationDelegate(this.OnBeginOpen);
            }
            if ((this.onEndOpenDelegate == null)) {
                this.onEndOpenDelegate = new EndOperationDelegate(this.OnEndOpen);
            }
            if ((this.onOpenCompletedDelegate == null)) {
                this.onOpenCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnOpenCompleted);
            }
            base.InvokeAsync(this.onBeginOpenDelegate, null, this.onEndOpenDelegate, this.onOpenCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginClose(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginClose(callback, asyncState);
        }
        
        private object[] OnEndClose(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndClose(result);
            return null;
        }
        
        private void OnCloseCompleted(object state) {
            if ((this.CloseCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.CloseCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CloseAsync() {
            this.CloseAsync(null);
        }
        
        public void CloseAsync(object userState) {
            if ((this.onBeginCloseDelegate == null)) {
                this.onBeginCloseDelegate = new BeginOperationDelegate(this.OnBeginClose);
            }
            if ((this.onEndCloseDelegate == null)) {
                this.onEndCloseDelegate = new EndOperationDelegate(this.OnEndClose);
            }
            if ((this.onCloseCompletedDelegate == null)) {
                this.onCloseCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCloseCompleted);
            }
            base.InvokeAsync(this.onBeginCloseDelegate, null, this.onEndCloseDelegate, this.onCloseCompletedDelegate, userState);
        }
        
        protected override PuzzleStore CreateChannel() {
            return new PuzzleStoreClientChannel(this);
        }
        
        private class PuzzleStoreClientChannel : ChannelBase<PuzzleStore>, PuzzleStore {
            
            public PuzzleStoreClientChannel(System.ServiceModel.ClientBase<PuzzleStore> client) : 
                    base(client) {
            }
            
            public System.IAsyncResult BeginGiveFeedback(string Name, string Email, string Subject, string Body, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[4];
                _args[0] = Name;
                _args[1] = Email;
                _args[2] = Subject;
                _args[3] = Body;
                System.IAsyncResult _result = base.BeginInvoke("GiveFeedback", _args, callback, asyncState);
                return _result;
            }
            
            public void EndGiveFeedback(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("GiveFeedback", _args, result);
            }
            
            public System.IAsyncResult BeginSolvePuzzle(string PuzzleId, int Count, System.TimeSpan TimeToSolve, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[3];
                _args[0] = PuzzleId;
                _args[1] = Count;
                _args[2] = TimeToSolve;
                System.IAsyncResult _result = base.BeginInvoke("SolvePuzzle", _args, callback, asyncState);
                return _result;
            }
            
            public void EndSolvePuzzle(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("SolvePuzzle", _args, result);
            }
            
            public System.IAsyncResult BeginAddHighScore(string PuzzleId, int Count, System.TimeSpan TimeToSolve, string Name, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[4];
                _args[0] = PuzzleId;
                _args[1] = Count;
                _args[2] = TimeToSolve;
                _args[3] = Name;
                System.IAsyncResult _result = base.BeginInvoke("AddHighScore", _args, callback, asyncState);
                return _result;
            }
            
            public void EndAddHighScore(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("AddHighScore", _args, result);
            }
            
            public System.IAsyncResult BeginSolvePuzzleOnFacebook(string PuzzleId, int Count, System.TimeSpan TimeToSolve, long UserId, string UserName, System.Uri UserPicture, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[6];
                _args[0] = PuzzleId;
                _args[1] = Count;
                _args[2] = TimeToSolve;
                _args[3] = UserId;
                _args[4] = UserName;
                _args[5] = UserPicture;
                System.IAsyncResult _result = base.BeginInvoke("SolvePuzzleOnFacebook", _args, callback, asyncState);
                return _result;
            }
            
            public void EndSolvePuzzleOnFacebook(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("SolvePuzzleOnFacebook", _args, result);
            }
            
            public System.IAsyncResult BeginGetHighScores(string PuzzleId, int Count, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = PuzzleId;
                _args[1] = Count;
                System.IAsyncResult _result = base.BeginInvoke("GetHighScores", _args, callback, asyncState);
                return _result;
            }
            
            public System.Collections.ObjectModel.ObservableCollection<HighScore> EndGetHighScores(System.IAsyncResult result) {
                object[] _args = new object[0];
                System.Collections.ObjectModel.ObservableCollection<HighScore> _result = ((System.Collections.ObjectModel.ObservableCollection<HighScore>)(base.EndInvoke("GetHighScores", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetBestTime(string PuzzleId, int Count, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = PuzzleId;
                _args[1] = Count;
                System.IAsyncResult _result = base.BeginInvoke("GetBestTime", _args, callback, asyncState);
                return _result;
            }
            
            public System.Nullable<System.TimeSpan> EndGetBestTime(System.IAsyncResult result) {
                object[] _args = new object[0];
                System.Nullable<System.TimeSpan> _result = ((System.Nullable<System.TimeSpan>)(base.EndInvoke("GetBestTime", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetAverageTime(string PuzzleId, int Count, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = PuzzleId;
                _args[1] = Count;
                System.IAsyncResult _result = base.BeginInvoke("GetAverageTime", _args, callback, asyncState);
                return _result;
            }
            
            public System.Nullable<System.TimeSpan> EndGetAverageTime(System.IAsyncResult result) {
                object[] _args = new object[0];
                System.Nullable<System.TimeSpan> _result = ((System.Nullable<System.TimeSpan>)(base.EndInvoke("GetAverageTime", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginReportException(string Exception, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = Exception;
                System.IAsyncResult _result = base.BeginInvoke("ReportException", _args, callback, asyncState);
                return _result;
            }
            
            public void EndReportException(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("ReportException", _args, result);
            }
            
            public System.IAsyncResult BeginEmailPuzzle(string PuzzleId, int Count, string From, string ToAddress, bool HidePreview, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[5];
                _args[0] = PuzzleId;
                _args[1] = Count;
                _args[2] = From;
                _args[3] = ToAddress;
                _args[4] = HidePreview;
                System.IAsyncResult _result = base.BeginInvoke("EmailPuzzle", _args, callback, asyncState);
                return _result;
            }
            
            public bool EndEmailPuzzle(System.IAsyncResult result) {
                object[] _args = new object[0];
                bool _result = ((bool)(base.EndInvoke("EmailPuzzle", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetFacebookPostId(string PuzzleId, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = PuzzleId;
                System.IAsyncResult _result = base.BeginInvoke("GetFacebookPostId", _args, callback, asyncState);
                return _result;
            }
            
            public string EndGetFacebookPostId(System.IAsyncResult result) {
                object[] _args = new object[0];
                string _result = ((string)(base.EndInvoke("GetFacebookPostId", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginSetFacebookPostId(string PuzzleId, string PostId, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = PuzzleId;
                _args[1] = PostId;
                System.IAsyncResult _result = base.BeginInvoke("SetFacebookPostId", _args, callback, asyncState);
                return _result;
            }
            
            public void EndSetFacebookPostId(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("SetFacebookPostId", _args, result);
            }
            
            public System.IAsyncResult BeginGetPuzzle(string PuzzleId, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = PuzzleId;
                System.IAsyncResult _result = base.BeginInvoke("GetPuzzle", _args, callback, asyncState);
                return _result;
            }
            
            public ClientSentPuzzle EndGetPuzzle(System.IAsyncResult result) {
                object[] _args = new object[0];
                ClientSentPuzzle _result = ((ClientSentPuzzle)(base.EndInvoke("GetPuzzle", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginReSendPuzzle(string PuzzleId, int Count, bool ShowPreview, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[3];
                _args[0] = PuzzleId;
                _args[1] = Count;
                _args[2] = ShowPreview;
                System.IAsyncResult _result = base.BeginInvoke("ReSendPuzzle", _args, callback, asyncState);
                return _result;
            }
            
            public string EndReSendPuzzle(System.IAsyncResult result) {
                object[] _args = new object[0];
                string _result = ((string)(base.EndInvoke("ReSendPuzzle", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginSendRemotePuzzleWithPreview(byte[] Preview, string Url, int Count, bool ShowPreview, bool IsPublic, string Title, string Description, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[7];
                _args[0] = Preview;
                _args[1] = Url;
                _args[2] = Count;
                _args[3] = ShowPreview;
                _args[4] = IsPublic;
                _args[5] = Title;
                _args[6] = Description;
                System.IAsyncResult _result = base.BeginInvoke("SendRemotePuzzleWithPreview", _args, callback, asyncState);
                return _result;
            }
            
            public PuzzleWithPreview EndSendRemotePuzzleWithPreview(System.IAsyncResult result) {
                object[] _args = new object[0];
                PuzzleWithPreview _result = ((PuzzleWithPreview)(base.EndInvoke("SendRemotePuzzleWithPreview", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginSendRemotePuzzle(string Url, int Count, bool ShowPreview, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[3];
                _args[0] = Url;
                _args[1] = Count;
                _args[2] = ShowPreview;
                System.IAsyncResult _result = base.BeginInvoke("SendRemotePuzzle", _args, callback, asyncState);
                return _result;
            }
            
            public string EndSendRemotePuzzle(System.IAsyncResult result) {
                object[] _args = new object[0];
                string _result = ((string)(base.EndInvoke("SendRemotePuzzle", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginSendStockPuzzle(string Filename, int Count, bool ShowPreview, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[3];
                _args[0] = Filename;
                _args[1] = Count;
                _args[2] = ShowPreview;
                System.IAsyncResult _result = base.BeginInvoke("SendStockPuzzle", _args, callback, asyncState);
                return _result;
            }
            
            public string EndSendStockPuzzle(System.IAsyncResult result) {
                object[] _args = new object[0];
                string _result = ((string)(base.EndInvoke("SendStockPuzzle", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetAllStockPuzzles(System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[0];
                System.IAsyncResult _result = base.BeginInvoke("GetAllStockPuzzles", _args, callback, asyncState);
                return _result;
            }
            
            public System.Collections.ObjectModel.ObservableCollection<ClientStockPuzzle> EndGetAllStockPuzzles(System.IAsyncResult result) {
                object[] _args = new object[0];
                System.Collections.ObjectModel.ObservableCollection<ClientStockPuzzle> _result = ((System.Collections.ObjectModel.ObservableCollection<ClientStockPuzzle>)(base.EndInvoke("GetAllStockPuzzles", _args, result)));
                return _result;
            }
        }
    }
}
