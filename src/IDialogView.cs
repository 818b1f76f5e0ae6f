/// <summary>
/// A dialog view that shows the data T.
/// </summary>
public interface IDialogView<T>
{
    void ShowDialog(T data);
}
