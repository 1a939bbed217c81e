/*
 * Declares two parameterless callback types, one returning a ValidateResult.
 */
using XMAT.CommandProcessors;

namespace XMAT.CommandForms.BasicControls
{
    delegate void OnChangeDelegate();
    delegate ValidateResult ValidatedProcessDoneDelegate(); 
}
