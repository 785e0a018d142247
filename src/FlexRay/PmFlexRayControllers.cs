/*
 * Keeps FlexRay controller objects in an ArrayList and exposes them to COM automation, either by
 * list position or by hardware controller index. Remove accepts only objects whose runtime type is
 * exactly PmFlexRayController. Each explicit IPmFlexRayControllers member either hands the call to
 * its STAInvoker through a wrapper that re-enters the same member, or runs the public member
 * inside an AutomationFlag scope. The base platform's IsAutomated flag decides whether a
 * controller index that is not found is an error or yields null.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;

using torneTec.PlatformManagement.Automation;
using torneTec.Common;
using torneTec.Common.Automation;



namespace torneTec.PlatformObjects.FlexRay
{

    /// <summary>
    /// This class implements the COM interface IPmFlexRayControllers.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IPmFlexRayControllers))]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PmFlexRayControllers : ArrayList, IPmFlexRayControllers
    {
        #region Private Fields
        
        /// <summary>
        /// Supplies the IsAutomated flag read by ItemByControllerIndex.
        /// </summary>
        DeviceExtensionBase m_basePlatform;

        #endregion

        #region PmFlexRayControllers Methods


        /// <summary>
        /// This constructor is only used internally.
        /// </summary>
        public PmFlexRayControllers(DeviceExtensionBase basePlatform, PmFlexRayInterfaceVendor m_Vendor)
        {
            // base device
            this.m_basePlatform = basePlatform;
        }

        /// <summary>
        /// Removes the specified flexray controller from the collection.
        /// </summary>
        /// <param name="obj">The flexray controller to be removed.</param>
        public override void Remove(object obj)
        {
            // Null gives TypeCode.Empty, and strings and numbers give their own codes, so all of
            // them end in ArgumentException. Only other objects reach the exact type check, which
            // also rejects subclasses of PmFlexRayController.
            TypeCode typeCode = System.Convert.GetTypeCode(obj);
            if (TypeCode.Object == typeCode)
            {
                if (typeof(PmFlexRayController) == obj.GetType())
                    base.Remove(obj);
                else
                    throw new ArgumentException();
            }
            else
            {
                throw new ArgumentException();
            }
        }
        #endregion

        #region IIPmFlexRayControllers Members

        /// <summary>
        /// Returns flexray controller specified by the item Index. 
        /// </summary>
        /// <param name="Index">An index in the range between 0 and (Count -1).</param>
        public PmFlexRayController Item(object Index)
        {
            int i = 0;
            try
            {
                // The position is converted to int, so a double such as 1.6 selects index 2. A
                // position outside 0..Count-1 raises the indexer's ArgumentOutOfRangeException,
                // which is not caught here. An element of another type fails the cast and is
                // reported as ArgumentException.
                i = (int)System.Convert.ChangeType(Index, typeof(int));
                return (PmFlexRayController)this[i];
            }
            catch (System.InvalidCastException)
            {
                throw new ArgumentException();
            }
        }


        /// <summary>
        /// Returns C_ECU or C_COM controller specified by the hardware index ControllerIndex.
        /// </summary>
        /// <param name="Index">The hardware index is set by the board manufacturer.</param>
        public PmFlexRayController ItemByControllerIndex(int Index)
        {
            int i = 0;
            try
            {
                i = (int)System.Convert.ChangeType(Index, typeof(int));

                // The first controller whose ControllerIndex equals the argument is returned. The
                // foreach cast means an element that is not a PmFlexRayController raises
                // InvalidCastException, which is reported as ArgumentException.
                foreach (PmFlexRayController controller in this)
                {
                    if (i == controller.ControllerIndex)
                    {
                        return controller;
                    }
                }
            }
            catch (System.InvalidCastException)
            {
                throw new ArgumentException();
            }

            // On a miss in automated mode, an index outside 1..99, such as 0 or 100, throws. An
            // index inside that range, or any index when not automated, returns null.
            if (m_basePlatform.IsAutomated)
            {
                if ((1 > i) || (99 < i))
                    throw new ArgumentException();
            }

            return null;
        }

        #endregion

        #region IPmFlexRayControllers Members

        /// <summary>
        /// One invoker per collection, created before the constructor body runs; all four interface
        /// members dispatch through it.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        [ComVisible(false)]
        int IPmFlexRayControllers.Count
        {
            get
            {
                // When the invoker reports that the call must be moved, the wrapper re-enters this
                // member through m_STAInvoker. Otherwise ArrayList's Count is read inside an
                // AutomationFlag scope.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<int> Wrapper = new STAInvoker.STACallWrapper<int>(() => ((IPmFlexRayControllers)this).Count);
                    return m_STAInvoker.Call<int>(Wrapper);
                }
                using (new AutomationFlag(true))
                {
                    return this.Count;
                }
            }
        }

        [ComVisible(false)]
        IEnumerator IPmFlexRayControllers.GetEnumerator()
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<IEnumerator> Wrapper = new STAInvoker.STACallWrapper<IEnumerator>(((IPmFlexRayControllers)this).GetEnumerator);
                return m_STAInvoker.Call<IEnumerator>(Wrapper);
            }
            using (new AutomationFlag(true))
            {
                return this.GetEnumerator();
            }
        }

        [ComVisible(false)]
        IPmFlexRayController IPmFlexRayControllers.Item(object Index)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<IPmFlexRayController, object> Wrapper = new STAInvoker.STACallWrapper<IPmFlexRayController, object>(((IPmFlexRayControllers)this).Item);
                return m_STAInvoker.Call<IPmFlexRayController, object>(Wrapper, Index);
            }
            using (new AutomationFlag(true))
            {
                return this.Item(Index);
            }
        }

        [ComVisible(false)]
        IPmFlexRayController IPmFlexRayControllers.ItemByControllerIndex(int ControllerIndex)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<IPmFlexRayController, int> Wrapper = new STAInvoker.STACallWrapper<IPmFlexRayController, int>(((IPmFlexRayControllers)this).ItemByControllerIndex);
                return m_STAInvoker.Call<IPmFlexRayController, int>(Wrapper, ControllerIndex);
            }
            using (new AutomationFlag(true))
            {
                return this.ItemByControllerIndex(ControllerIndex);
            }
        }

        #endregion
    }
}
