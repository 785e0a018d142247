/*
 * Forms the base for the selection view models. It derives from DynamicObject, so a subclass can
 * answer members that are looked up at runtime. It raises PropertyChanged so bindings refresh. Its
 * two HandleDataException helpers run a delegate, log any exception, and show a message built from
 * the exception text. Neither helper lets an exception escape to the caller.
 */
using System;
using System.ComponentModel;
using System.Dynamic;
using System.Reflection;
using System.Runtime.CompilerServices;
using torneTec.Common.MessageHandler;
using torneTec.ExceptionLogger;
using torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.ViewModel
{
    /// <summary>
    /// This is the base class for the ViewModels used in the InterfaceSelection control.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public abstract class ViewModelBase : DynamicObject, INotifyPropertyChanged
    {
        /// <summary>
        /// This is the <see cref="PropertyChangedEventHandler">PropertyChangedEventHandler</see> that is used to inform the view about property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <exclude/>
        protected T HandleDataException<T>(Func<T> func, IInterfaceSelectionDataMessageSupporter messageSupporter, Func<string, BaseMessage> messageFunctor)
        {
            try
            {
                return func();
            }
            catch (Exception ex)
            {
                // The logger name comes from the class that declares this method, so it is
                // "ViewModelBase" whatever the derived type. With no messageSupporter, the error
                // is only logged.
                UnexpectedExceptionLogFactory.CreateLogger(MethodBase.GetCurrentMethod().DeclaringType?.Name).Error(ex);
                messageSupporter?.MessageWrapper.DisplayMessage(messageFunctor(ex.Message));
            }
            // Reached only after an exception. A failure then reads as null, false or zero, so
            // callers cannot tell it apart from a real default value.
            return default(T);
        }

        /// <exclude/>
        protected void HandleDataException(Action action, IInterfaceSelectionDataMessageSupporter messageSupporter, Func<string, BaseMessage> messageFunctor)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                UnexpectedExceptionLogFactory.CreateLogger(MethodBase.GetCurrentMethod().DeclaringType?.Name).Error(ex);
                messageSupporter?.MessageWrapper.DisplayMessage(messageFunctor(ex.Message));
            }
        }

        /// <summary>
        /// CallerMemberName fills in the calling member's name, so a DisplayName setter raises
        /// "DisplayName" without passing it.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
