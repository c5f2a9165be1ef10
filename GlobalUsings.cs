// Интерфейсные структуры модуля: определены один раз во вложенных типах
// AdminTools.cSetting (AdminTools/Setting.cs, MainAll.cs) и используются модулем без квалификации.
// Имена VALUE, CONFIG_VALUE, STATE_VALUE и DATA - прежние имена модуля для REQ_VALUE и REQ_DATA.
global using static AdminTools.cSetting;
global using VALUE = AdminTools.cSetting.REQ_VALUE;
global using CONFIG_VALUE = AdminTools.cSetting.REQ_VALUE;
global using STATE_VALUE = AdminTools.cSetting.REQ_VALUE;
global using DATA = AdminTools.cSetting.REQ_DATA;
