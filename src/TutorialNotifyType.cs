// The names the panels give the kind of a tutorial notice (TutorialNotifyInfo.Type).
global using TutorialNotifyType = TutorialNotifyInfoType;
global using TUTORIAL_NOTIFY_TYPE = TutorialNotifyInfoType;
global using TutorialEvent = TutorialNotifyInfoType;
