// The name the arena panel gives the dynamic panel ids.
global using DynamicUITarget = DynamicPanels;
