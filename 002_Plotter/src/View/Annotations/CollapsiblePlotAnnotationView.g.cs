#pragma warning disable 1591

namespace Plotter.View.Annotations {
    
    
    /// <summary>
    /// CollapsiblePlotAnnotationView
    /// </summary>
    public partial class CollapsiblePlotAnnotationView : SciChart.Charting.Visuals.Annotations.CustomAnnotation, System.Windows.Markup.IComponentConnector {
        
        internal System.Windows.Controls.ContentControl annotationContent;
        
        internal System.Windows.Controls.Button collapseexpand;
        
        private bool _contentLoaded;
        
        /// <summary>
        /// CollapsiblePlotAnnotationView
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "9.0.7.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Evrelix.Plotter;component/view/annotations/collapsibleplotannotationview.xaml" +
                    "", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\view\annotations\CollapsiblePlotAnnotationView.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        /// <summary>
        /// Connect
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "9.0.7.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            
            #line 10 "..\..\..\..\view\annotations\CollapsiblePlotAnnotationView.xaml"
            this.annotationContent = ((System.Windows.Controls.ContentControl)(target));
            
            #line default
            #line hidden
            return;
            case 2:
            this.collapseexpand = ((System.Windows.Controls.Button)(target));
            
            #line 11 "..\..\..\..\view\annotations\CollapsiblePlotAnnotationView.xaml"
            this.collapseexpand.Click += new System.Windows.RoutedEventHandler(this.Button_Click);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
