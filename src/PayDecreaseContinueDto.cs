/// <summary>
/// Pay decrease continue.
/// </summary>
public class PayDecreaseContinueDto : BasePayDecreaseDto
{

}
