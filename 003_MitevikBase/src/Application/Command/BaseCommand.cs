/*
 * Adapts delegates to a WPF ICommand. Both the can-execute check and the execution run through
 * ExceptionWrapper.Execute. Change notification is handed to CommandManager, so WPF decides when
 * CanExecute is asked again. The Action overloads wrap the action in a function that returns true.
 */
using System;
using System.Windows.Input;
using log4net;

namespace Mitevik.Base.Application.Command
{
	public class BaseCommand : ICommand
	{
		private static readonly ILog log = LogManager.GetLogger( string.Empty );
		private readonly Func<object, bool> executeLambda;
		private readonly Func<object, bool> canExecuteLambda;

		/// <summary>
		/// Both delegates only return false, so this command does nothing and is never enabled.
		/// </summary>
		public BaseCommand() : this( new Func<object, bool>( parameter => false ), new Func<object, bool>( parameter => false ) )
		{
		}

		public BaseCommand( Action<object> executeAction )
			: this( o =>
				{
					executeAction( o );
					return true;
				} )
		{
		}

		public BaseCommand( Action<object> executeAction, Func<object, bool> canExecuteLambda )
			: this( o =>
				{
					executeAction( o );
					return true;
				}, canExecuteLambda )
		{
		}

		public BaseCommand( Func<object, bool> executeLambda )
		{
			this.executeLambda = executeLambda;
			// Without a can-execute delegate the command is always enabled.
			canExecuteLambda = parameter => true;
		}

		public BaseCommand( Func<object, bool> executeLambda, Func<object, bool> canExecuteLambda )
		{
			this.executeLambda = executeLambda;
			this.canExecuteLambda = canExecuteLambda;
		}

		public bool CanExecute( object parameter )
		{
			return ExceptionWrapper.Execute( () => canExecuteLambda( parameter ), false );
		}

		public event EventHandler CanExecuteChanged
		{
			// Handlers join the static RequerySuggested event, so this class never raises the
			// event itself; WPF re-queries when it suggests a requery or when
			// CommandManager.InvalidateRequerySuggested is called.
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		public void Execute( object parameter )
		{
			// Logs the runtime type name, so a subclass is logged under its own name.
			log.DebugFormat( @"Command executed: {0}", GetType().Name);
			ExceptionWrapper.Execute( () => executeLambda( parameter ), true );
		}
	}
}
