namespace _MissionSystemData {}
namespace cItemOptionPublic {}
namespace Effect {}
