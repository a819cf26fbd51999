/*
 * Declares a callback signature taking a sender plus double, string and UInt16 values.
 */
namespace GrowLight_SW_Multi.UserControls
{
    using System;

    public delegate void DlgValueChanged(object sender, double d_value, String s_value, UInt16 u_value);
}
