/*
 * Shows content produced by a Task, switching between a loading message, an error message and the
 * content as the task runs, fails or finishes. Assigning Task creates a private TaskWatcher,
 * subscribes weakly to its Status notifications and evaluates its state at once; the watcher
 * awaits an unfinished task and raises Status when it ends. Each evaluation copies a finished
 * task's Result into Content, refreshes ErrorMessage unless StaticErrorMessage is set, and sets
 * the three read-only visibility properties so that exactly one is Visible.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using IxdaVik.BaseClasses;
using IxdaVik.Extensions;

namespace IxdaVik.Controls
{
    /// <summary>
    /// Control that represents a content control that is loaded asynchrounously.
    /// </summary>
    [ContentProperty("ContentTemplate")]
    public class AsyncContentControl : ContentControl
    {
        /// <summary>
        /// Points the default style key at this type, so the control looks up a theme style keyed
        /// by AsyncContentControl.
        /// </summary>
        static AsyncContentControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AsyncContentControl), new
                FrameworkPropertyMetadata(typeof(AsyncContentControl)));
        }

        /// <summary>
        /// The default Task.CompletedTask does not invoke the change callback, so until Task is
        /// assigned the visibilities keep their registered defaults: loading message visible, error
        /// and content collapsed.
        /// </summary>
        public static readonly DependencyProperty TaskProperty =
            DependencyProperty.Register(
                "Task",
                typeof(Task),
                typeof(AsyncContentControl),
                new PropertyMetadata(Task.CompletedTask, OnLoadingTaskDependencyPropertyChanged));

        public static readonly DependencyProperty MessageFontSizeProperty =
            DependencyProperty.Register(
                "MessageFontSize",
                typeof(double),
                typeof(AsyncContentControl),
                new PropertyMetadata(12.0));

        public static readonly DependencyProperty MessageForegroundProperty =
            DependencyProperty.Register(
                "MessageForeground",
                typeof(Brush),
                typeof(AsyncContentControl),
                new PropertyMetadata(Brushes.Black));

        /// <summary>
        /// The key stays private, so only this class can set LoadingMessageVisibility; outside code
        /// sees the public DependencyProperty.
        /// </summary>
        private static readonly DependencyPropertyKey _loadingMessageVisibilityPropertyKey =
            DependencyProperty.RegisterReadOnly(
                "LoadingMessageVisibility",
                typeof(Visibility),
                typeof(AsyncContentControl),
                new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty LoadingMessageVisibilityProperty = _loadingMessageVisibilityPropertyKey.DependencyProperty;
        
        /// <summary>
        /// This default is read from the resources once, when the static fields are initialized.
        /// </summary>
        public static readonly DependencyProperty LoadingMessageProperty =
            DependencyProperty.Register(
                "LoadingMessage",
                typeof(string),
                typeof(AsyncContentControl),
                new PropertyMetadata(DEFAULT_LOADING_MESSAGE));

        private static readonly DependencyPropertyKey _errorMessageVisibilityPropertyKey =
            DependencyProperty.RegisterReadOnly(
                "ErrorMessageVisibility",
                typeof(Visibility),
                typeof(AsyncContentControl),
                new PropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty ErrorMessageVisibilityProperty = _errorMessageVisibilityPropertyKey.DependencyProperty;

        public static readonly DependencyProperty StaticErrorMessageProperty =
            DependencyProperty.Register(
                "StaticErrorMessage",
                typeof(string),
                typeof(AsyncContentControl),
                new PropertyMetadata(null, OnStaticErrorMessageDependencyPropertyChanged));

        public static readonly DependencyPropertyKey ErrorMessagePropertyKey =
            DependencyProperty.RegisterReadOnly(
                "ErrorMessage",
                typeof(string),
                typeof(AsyncContentControl),
                new PropertyMetadata(DEFAULT_ERROR_MESSAGE));
        
        public static readonly DependencyProperty ErrorMessageProperty = ErrorMessagePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey _contentVisibilityPropertyKey =
            DependencyProperty.RegisterReadOnly(
                "ContentVisibility",
                typeof(Visibility),
                typeof(AsyncContentControl),
                new PropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty ContentVisibilityProperty = _contentVisibilityPropertyKey.DependencyProperty;

        /// <summary>
        /// Read from the resource strings on each access; GetErrorMessage uses the error text as
        /// its fallback.
        /// </summary>
        private static string DEFAULT_LOADING_MESSAGE { get { return Evrelix.WpfToolkit.Properties.Resources.Loading; } }
        private static string DEFAULT_ERROR_MESSAGE { get { return Evrelix.WpfToolkit.Properties.Resources.FailedToLoadContent; } }

        /// <summary>
        /// Watcher for the most recently assigned non-null Task; null until the first assignment.
        /// </summary>
        private TaskWatcher _currentTaskWatcher;

        private enum TaskState { Running, Error, Finished };

        public Task Task
        {
            get { return GetValue(TaskProperty) as Task; }
            set { SetValue(TaskProperty, value); }
        }

        public double MessageFontSize
        {
            get { return (double)(GetValue(MessageFontSizeProperty) ?? default(double)); }
            set { SetValue(MessageFontSizeProperty, value); }
        }

        public Brush MessageForeground
        {
            get { return GetValue(MessageForegroundProperty) as Brush; }
            set { SetValue(MessageForegroundProperty, value); }
        }

        public Visibility LoadingMessageVisibility
        {
            get { return (Visibility)(GetValue(LoadingMessageVisibilityProperty) ?? Visibility.Collapsed); }
            set { SetValue(_loadingMessageVisibilityPropertyKey, value); }
        }

        public string LoadingMessage
        {
            get { return GetValue(LoadingMessageProperty) as string; }
            set { SetValue(LoadingMessageProperty, value); }
        }

        public Visibility ErrorMessageVisibility
        {
            get { return (Visibility)(GetValue(ErrorMessageVisibilityProperty) ?? Visibility.Collapsed); }
            set { SetValue(_errorMessageVisibilityPropertyKey, value); }
        }

        public string StaticErrorMessage
        {
            get { return GetValue(StaticErrorMessageProperty) as string; }
            set { SetValue(StaticErrorMessageProperty, value); }
        }

        public string ErrorMessage
        {
            get { return GetValue(ErrorMessageProperty) as string; }
            set { SetValue(ErrorMessagePropertyKey, value); }
        }

        public Visibility ContentVisibility
        {
            get { return (Visibility)(GetValue(ContentVisibilityProperty) ?? Visibility.Collapsed); }
            set { SetValue(_contentVisibilityPropertyKey, value); }
        }

        private static void OnLoadingTaskDependencyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AsyncContentControl control = d as AsyncContentControl;
            // Check for null when loading a control as a resource which means the Task property
            // would be set to null. We can safely ignore this.
            if (e.NewValue != null)
            {
                // The previous watcher is unsubscribed, so an earlier task that finishes later
                // cannot overwrite the state shown for the current one.
                if (control._currentTaskWatcher != null)
                {
                    PropertyChangedEventManager.RemoveHandler(control._currentTaskWatcher, control.OnLoadingTaskWatcherStatusChanged, "Status");
                }

                control._currentTaskWatcher = new TaskWatcher(e.NewValue as Task);
                // PropertyChangedEventManager holds the handler weakly, so the watcher does not
                // keep the control alive.
                PropertyChangedEventManager.AddHandler(control._currentTaskWatcher, control.OnLoadingTaskWatcherStatusChanged, "Status");

                // An already completed task is never watched and raises no Status change, so the
                // state is evaluated here immediately; for a running task this shows the loading
                // message.
                control.OnLoadingTaskWatcherStatusChanged(control._currentTaskWatcher, new PropertyChangedEventArgs(string.Empty));
            }
        }

        private static void OnStaticErrorMessageDependencyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AsyncContentControl control = d as AsyncContentControl;
            string staticErrorMessage = e.NewValue as string;
            // Clearing StaticErrorMessage to null restores the message from the current watcher's
            // exception, or the default text when there is none.
            control.ErrorMessage = staticErrorMessage ?? GetErrorMessage(control._currentTaskWatcher);
        }

        private void OnLoadingTaskWatcherStatusChanged(object sender, PropertyChangedEventArgs e)
        {
            TaskWatcher taskWatcher = sender as TaskWatcher;
            
            // Content is replaced only on success; while running or on error it keeps its previous
            // value.
            if (taskWatcher.Status == TaskState.Finished)
                this.Content = taskWatcher.Result;

            if (this.StaticErrorMessage == null)
            {
                this.ErrorMessage = GetErrorMessage(taskWatcher);
            }

            // For any status exactly one of these three is Visible: a Faulted task maps to Error,
            // collapsing the loading message and the content and showing the error message.
            this.LoadingMessageVisibility = taskWatcher.Status == TaskState.Running ? Visibility.Visible : Visibility.Collapsed;
            this.ErrorMessageVisibility = taskWatcher.Status == TaskState.Error ? Visibility.Visible : Visibility.Collapsed;
            this.ContentVisibility = taskWatcher.Status == TaskState.Finished ? Visibility.Visible : Visibility.Collapsed;
        }

        private static string GetErrorMessage(TaskWatcher taskWatcher)
        {
            // A canceled task has no Exception, so it shows the Error state with the default
            // failure text.
            return taskWatcher?.Exception?.Message ?? DEFAULT_ERROR_MESSAGE;
        }

        /// <summary>
        /// Utility class that that wraps a task and monitors the state of this task
        /// </summary>
        private class TaskWatcher : PropertyChangedBase
        {
            private readonly Task _task;

            public TaskWatcher(Task task)
            {
                _task = task;
                // Only an unfinished task is awaited; for a completed one the control's immediate
                // evaluation is the only update.
                if (!task.IsCompleted)
                {
                    WatchTaskAsync(task);
                }
            }

            public object Result
            {
                // Reads Result by reflection so any Task<TResult> works without knowing TResult; a
                // runtime type without a public Result property yields null. It is only read when
                // Status is Finished, where Result neither blocks nor throws.
                get { return _task.GetType().GetProperty("Result")?.GetValue(_task); }
            }

            public Exception Exception
            {
                // Task.Exception is an AggregateException; its InnerException is the first wrapped
                // exception, and a task that has not faulted yields null.
                get { return _task.Exception?.InnerException; }
            }
            
            public TaskState Status
            {
                get
                {
                    switch (_task.Status)
                    {
                        case System.Threading.Tasks.TaskStatus.Created:
                        // An unfinished async method reports WaitingForActivation, so such tasks
                        // count as Running.
                        case System.Threading.Tasks.TaskStatus.WaitingForActivation:
                        case System.Threading.Tasks.TaskStatus.WaitingToRun:
                        case System.Threading.Tasks.TaskStatus.Running:
                        case System.Threading.Tasks.TaskStatus.WaitingForChildrenToComplete:
                            return TaskState.Running;
                        case System.Threading.Tasks.TaskStatus.Canceled:
                        case System.Threading.Tasks.TaskStatus.Faulted:
                            return TaskState.Error;
                        case System.Threading.Tasks.TaskStatus.RanToCompletion:
                            return TaskState.Finished;
                        default:
                            throw new InvalidOperationException($"Unknown {nameof(TaskState)}: {_task.Status}");
                    }
                }
            }

            private async Task WatchTaskAsync(Task task)
            {
                try
                {
                    // The exception is caught and traced so the watch itself does not fault; the
                    // error reaches the control through Status and Exception instead.
                    await task;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.ToString());
                }
                // Raised once per watched task, after it ends by any path; the name matches the
                // filter the control subscribed with.
                RaisePropertyChanged("Status");
            }
        }
    }
}
