/*
 * Adapts delegates to ICommand for XAML command binding. The generic form converts the untyped
 * command parameter to T before calling its delegates, and the plain form ignores the parameter.
 * Neither raises CanExecuteChanged by itself, so callers must call RaiseCanExecuteChanged whenever
 * the state a predicate reads changes.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace Peldevio;

public class RelayCommand<T> : ICommand
{
    private readonly Action<T> _execute;
    /// <summary>
    /// When no predicate is given, the command is always executable.
    /// </summary>
    private readonly Func<T, bool>? _canExecute;
    
    /// <summary>
    ///     Initializes a new instance of the <see cref="RelayCommand{T}" /> class.
    /// </summary>
    /// <param name="execute">The execution logic.</param>
    /// <exception cref="System.ArgumentNullException">If the execute is null.</exception>
    public RelayCommand(Action<T> execute, Func<T, bool>? canExecute = null)
    {
        if (execute == null)
        {
            throw new ArgumentNullException(nameof(execute));
        }

        _execute = execute;
        _canExecute = canExecute;
    }

    [DebuggerStepThrough]
    public bool CanExecute(object? parameter) => _canExecute == null || _canExecute(parameter is T t ? t : parameter == null ? default! : (T)Convert.ChangeType(parameter, typeof(T))!);

    public event EventHandler? CanExecuteChanged;

    public void Execute(object? parameter)
    {
        // Execute resolves the parameter the same way as CanExecute, so both delegates see the
        // same value.
        if (parameter is T t)
            _execute(t);
        else
            _execute(parameter == null ? default! : (T)Convert.ChangeType(parameter, typeof(T))!);
    }
    /// <summary>
    /// Bound controls query CanExecute again only after this event fires.
    /// </summary>
    public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
}

public class RelayCommand : ICommand
{
    private readonly Action _execute;
    private readonly Func<bool>? _canExecute;

    public static RelayCommand Create(Action execute, Func<bool>? canExecute = null) => new RelayCommand(execute, canExecute);
    public static RelayCommand<T> Create<T>(Action<T> execute, Func<T, bool>? canExecute = null) => new RelayCommand<T>(execute, canExecute);

    /// <summary>
    ///     Initializes a new instance of the <see cref="RelayCommand" /> class.
    /// </summary>
    /// <param name="execute">The execution logic.</param>
    /// <exception cref="System.ArgumentNullException">If the execute is null.</exception>
    public RelayCommand(Action execute, Func<bool>? canExecute = null)
    {
        if (execute == null)
        {
            throw new ArgumentNullException(nameof(execute));
        }

        _execute = execute;
        _canExecute = canExecute;
    }

    [DebuggerStepThrough]
    public bool CanExecute(object? parameter) => _canExecute == null || _canExecute();

    public event EventHandler? CanExecuteChanged;
    /// <summary>
    /// The command parameter is discarded.
    /// </summary>
    public void Execute(object? parameter) => _execute();
    public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
}
