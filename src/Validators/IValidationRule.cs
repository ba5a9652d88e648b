/*
 * A rule checks one value; on failure, ValidationMessage is reported.
 */
namespace ZENTETOR.APP.Validators
{
    /// <summary>
    /// 验证规则
    /// </summary>
    public interface IValidationRule<T>
    {
        string ValidationMessage { get; set; }

        bool Check(T value);
    }
}
