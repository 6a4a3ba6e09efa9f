/*
 * Event data for a view change, which carries no fields.
 */
using System;

namespace Jalsalio.UI.MVVM.View
{
    public class ViewChangeEventArgs : EventArgs
    {
    }
}
