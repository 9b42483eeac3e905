/*
 * Evaluates to the user name of the account running the process, stores it in the context's Text
 * and returns that same context.
 */
using System;
using System.Collections.Generic;

using Garnovik.Core;

namespace Garnovik.Core.ID2d6a5c43_f771_4911_b3dd_4d8c54bc6619
{
public class Class_CurrentUserName : OperatorPart.Function
{
    public override OperatorPartContext Eval(OperatorPartContext context, System.Collections.Generic.List<OperatorPart> inputs, int outputIdx)
    {
        string userName = string.Empty;
        // If reading the user name throws, the name stays empty, so the fallback below applies.
        try
        {
            userName = System.Environment.UserName;
        }
        catch { }

        if (string.IsNullOrEmpty(userName))
            userName = "you";

        context.Text = userName;
        return context;
    }
}

}
