public interface IGetKillerName
{
}
