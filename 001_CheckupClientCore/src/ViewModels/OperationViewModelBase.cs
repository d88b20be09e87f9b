/*
 * Base view model for screens that load and save data: derived classes supply the two commands,
 * then call Initialize so the base can report load failures and turn the commands' running state
 * into IsBusy and WorkingTask. The Show and Reset error helpers drive HasError,
 * HasConcurrencyConflict and ErrorMessage. Services come from the constructor, or from the Splat
 * locator when none is passed.
 */
using Checkup.Client.Core.Services;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;
using System;
using System.Reactive;
using System.Reactive.Linq;
using Checkup.Core.Entities;
using Checkup.Core.Entities.Operations;

namespace Checkup.Client.Core.ViewModels;

public abstract class OperationViewModelBase : ReactiveObject, IActivatableViewModel
{
    /// <summary>
    /// Typed as the non-generic IReactiveCommand so the base can watch IsExecuting and
    /// ThrownExceptions whatever the command's input and output types are.
    /// </summary>
    protected abstract IReactiveCommand LoadCommandBase { get; }
    protected readonly InstanceService instance;
    protected readonly ICandidateService candidateService;
    protected readonly INavigationService nav;

    public abstract IReactiveCommand SaveCommandBase { get; }

    public ViewModelActivator Activator { get; }

    /// <summary>
    /// Read from instance.Current on every access, so it follows whichever visit is current rather
    /// than a copy taken earlier.
    /// </summary>
    public virtual Visit TrackedVisit => instance.Current.CurrentCandidateCheckup;

    public virtual Candidate TrackedCandidate => instance.Current.CurrentCandidate;

    public ReactiveCommand<Unit, Unit> CancelCommand { get; protected internal set; }

    [Reactive] public bool HasError { get; protected internal set; }

    [Reactive] public bool HasConcurrencyConflict { get; protected internal set; }
    [Reactive] public string ErrorMessage { get; protected internal set; }

    /// <summary>
    /// Indicator
    /// </summary>
    [Reactive] public bool IsBusy { get; protected internal set; }

    [Reactive] public string WorkingTask { get; protected internal set; }

    protected virtual void SetUpLoadCommand()
    {
        // Subscribing to ThrownExceptions stops ReactiveUI from passing load failures to its
        // default exception handler; only ErrorMessage is set here, while HasError keeps its
        // value.
        LoadCommandBase.ThrownExceptions.ObserveOn(RxApp.MainThreadScheduler).
            Subscribe(ex =>
                            {
                                ErrorMessage = ex.Message;
                            });
    }

    protected virtual void SetUpCancelCommand()
    {
    }

    protected virtual void SetUpSaveCommand()
    {
    }

    protected virtual void SetBusyIndicator()
    {
        // CombineLatest emits only after each command has reported its running state at least
        // once.
        LoadCommandBase.IsExecuting.
            CombineLatest(SaveCommandBase.IsExecuting,
                       (s1, s2) => (s1, s2)).Select(v =>
                                                    {
                                                        // Load wins when both commands run, e.g. (true,
                                                        // true) gives the load text; (false, true) gives the
                                                        // save text; (false, false) clears the text and
                                                        // IsBusy becomes false.
                                                        if (v.s1)
                                                        {
                                                            WorkingTask = "กำลังโหลด";
                                                        }
                                                        else if (v.s2)
                                                        {
                                                            WorkingTask = "กำลังบันทึก";
                                                        }
                                                        else
                                                        {
                                                            WorkingTask = string.Empty;
                                                        }
                                                        return v.s1 || v.s2;
                                                    }).Subscribe(isExecuting =>
                                                    {
                                                        IsBusy = isExecuting;
                                                    });
    }

    protected OperationViewModelBase(InstanceService instance = null, ICandidateService candidateService = null)
    {
        Activator = new ViewModelActivator();
        ErrorMessage = string.Empty;
        WorkingTask = string.Empty;
        this.instance = instance ?? Splat.Locator.Current.GetService<InstanceService>();
        this.candidateService = candidateService ?? Splat.Locator.Current.GetService<ICandidateService>();
        // nav has no initializer, so this branch always fills it from the locator.
        if (nav == null)
        {
            nav = Splat.Locator.Current.GetService<INavigationService>();
        }
    }

    /// <summary>
    /// The derived class must create LoadCommandBase and SaveCommandBase before calling this,
    /// because SetUpLoadCommand and SetBusyIndicator subscribe to them.
    /// </summary>
    protected void Initialize()
    {
        SetUpLoadCommand();
        SetUpCancelCommand();
        SetUpSaveCommand();
        SetBusyIndicator();
    }

    /// <summary>
    /// Leaves HasConcurrencyConflict unchanged; only ResetError clears it.
    /// </summary>
    protected void ShowError(Exception ex)
    {
        HasError = true;
        ErrorMessage = ex.Message;
    }

    protected void ShowError(string text)
    {
        HasError = true;
        ErrorMessage = text;
    }

    protected void ShowConflictError(string text)
    {
        HasError = true;
        HasConcurrencyConflict = true;
        ErrorMessage = text;
    }

    protected void ResetError()
    {
        HasError = false;
        HasConcurrencyConflict = false;
        ErrorMessage = string.Empty;
    }
}
