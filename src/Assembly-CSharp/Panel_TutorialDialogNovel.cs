// the dialog novel panel of the tutorial
public class Panel_TutorialDialogNovel : Panel_DialogNovel
{
}
