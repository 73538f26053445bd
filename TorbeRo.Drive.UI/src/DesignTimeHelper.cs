/*
 * Reports whether a component is hosted in a designer: a sited component answers through its
 * site's DesignMode flag, and an unsited one is judged by scanning the call stack.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Security.Permissions;

public sealed class DesignTimeHelper
{

    private DesignTimeHelper()
    {
    }


    public static bool IsInDesignMode(IComponent comp)
    {
        if (null != comp.Site)
        {
            return comp.Site.DesignMode;
        }

        StackTrace trace = new StackTrace();
        int frameCount = trace.FrameCount - 1;
        // Skips the first four frames, and the loop bound excludes the outermost one. Any frame
        // declared by a type that implements IDesignerHost means true.
        const int frameOffset = 4;
        for (int i = frameOffset; i < frameCount; i++)
        {
            Type cur = trace.GetFrame(i).GetMethod().DeclaringType;
            if (designer.IsAssignableFrom(cur))
            {
                return true;
            }
        }
        return false;
    }

    #region Internal Members

    private static readonly Type designer = typeof(System.ComponentModel.Design.IDesignerHost);

    #endregion
}
